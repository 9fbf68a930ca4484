/*
 * Runs the equipment screen. UpdateCore shows a rank name built from the equipment's MaxLevel and
 * the counts of two materials. FillContentCore adds one ZhuangBeiItemUI per equipment item under
 * the Content parent that StartCore looks up.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class ZhuangBeiUI : BaseUI
    {
        private Text levelText;
        private Text qiLingCountText;
        private Text qiangHuaShiCountText;

        protected override bool IsReturnable
        {
            get { return true; }
        }

        protected override void StartCore()
        {
            levelText = this.GetChildComponent<Text>("TextLevel");
            qiLingCountText = this.GetChildComponent<Text>("TextQiLing");
            qiangHuaShiCountText = this.GetChildComponent<Text>("TextQiangHuaShi");
            // FillContentCore uses this as the parent for the item rows.
            Content = this.GetChildComponent<Transform>("Viewport/Content");
        }
        protected override void UpdateCore()
        {
            levelText.text = GetZhuangBeiLevelName(Player.ZhuangBei);
            qiLingCountText.text = Player.Materials.QiLing.ToString();
            qiangHuaShiCountText.text = Player.Materials.QiangHuaShi.ToString();
            NeedUpdate = false;
        }

        private string GetZhuangBeiLevelName(ZhuangBei zhuangBei)
        {
            // Every 10 levels form one stage: MaxLevel 1-10 gives 1 and 11-20 gives 2. The stage
            // indexes GameData.Instance.Locations directly, so it must be a valid index there.
            int stage = (zhuangBei.MaxLevel - 1) / 10 + 1;
            LocationData data = GameData.Instance.Locations[stage];
            string zhuangbeiPinJie = data.Name;
            // Drops the last character of the location name, and "阶" is appended in its place
            // below.
            zhuangbeiPinJie = zhuangbeiPinJie.Remove(zhuangbeiPinJie.Length - 1);
            int subLevel = zhuangBei.MaxLevel.GetSubLevel(10);
            // Colour steps every two sub-levels. Example: subLevel 5 gives 5/2 + 1 = 3.
            int colorId = subLevel / 2 + 1;
            string subLevelName = "无装备";
            // A subLevel of 0 or less keeps the "无装备" text.
            if (subLevel > 0)
            {
                subLevelName = ("【" + BaseUI.GetLevelName(subLevel, LevelType.Jie) + "】").GetColoredText(colorId);
                subLevelName = string.Format("{0}·{1}（+{2}）", (zhuangbeiPinJie + "阶").GetColoredText(data.ColorId), subLevelName, zhuangBei.MaxQiangHuaLevel);
            }
            return subLevelName;
        }

        protected override void FillContentCore()
        {
            // Each iteration's item is captured separately by the lambda, so each row gets its own
            // equipment item.
            foreach (var item in Player.ZhuangBei.Items)
            {
                CreateChildUIFromPrefab<ZhuangBeiItemUI>(Content, (ui) =>
                {
                    ui.Set("zhuangBeiItem", item);
                });
            }
        }
    }
}
