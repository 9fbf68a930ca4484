/*
 * Shows one bonus line of a MingGe item with its progress out of 100 and a CuiLian button.
 * MingGeItemUI creates each row and stores the "buffItem" and "mingGeItem" keys that StartCore
 * reads.
 */
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Data;
using System;

namespace XiuZhen.Client.UI
{
    public class MingGeBuffItemUI : BaseUI
    {
        private Player player;
        private MingGeBuffItem buffItem;
        private Text nameText;
        private Text progressText;
        private Button cuiLianButton;
        private MingGeItem mingGeItem;

        protected override void StartCore()
        {
            player = Global.Player;
            buffItem = Get<MingGeBuffItem>("buffItem");
            mingGeItem = Get<MingGeItem>("mingGeItem");
            nameText = this.GetChildComponent<Text>("TextName");
            progressText = this.GetChildComponent<Text>("TextCount");
            cuiLianButton = this.GetChildComponent<Button>("ButtonCuiLian");
            cuiLianButton.onClick.AddListener(CuiLianMingGeBuffItem);
        }

        protected override void UpdateCore()
        {
            progressText.text = $"进度{buffItem.Progress}/100";
            nameText.text = BuildDescription();
            // At 100 the button is hidden; nothing in this class shows it again.
            if (buffItem.Progress == 100)
            {
                cuiLianButton.gameObject.SetActive(false);
            }
            NeedUpdate = false;
        }

        private string BuildDescription()
        {
            string name = string.Empty;

            // A BuffType that is not listed leaves the name empty.
            switch (buffItem.BuffType)
            {
                case BuffType.Exp:
                {
                    name = "修为速度";
                    break;
                }
                case BuffType.DaoXin:
                {
                    name = "道心";
                    break;
                }
                case BuffType.DaoYin:
                {
                    name = "道音";
                    break;
                }
                case BuffType.Time:
                {
                    name = "时间流速";
                    break;
                }
                case BuffType.WuXing:
                {
                    name = "悟性";
                    break;
                }
                case BuffType.XianYuan:
                {
                    name = "仙缘";
                    break;
                }
            }
            double val = Math.Round(buffItem.Buff, 2);
            string percentage = "%";
            string dot = "";
            // Exp and Time keep two decimals and a percent sign. The other four types show the
            // integer part followed by the first decimal digit in parentheses: 12.37 becomes
            // "+12(3)" and 12 becomes "+12".
            switch (buffItem.BuffType)
            {
                case BuffType.DaoYin:
                case BuffType.WuXing:
                case BuffType.DaoXin:
                case BuffType.XianYuan:
                {
                    string valStr = val.ToString();
                    if (valStr.Contains("."))
                    {
                        dot = "(" + valStr.Substring(valStr.IndexOf(".") + 1, 1) + ")";
                    }
                    // The cast truncates toward zero, after the decimal digit has already been
                    // taken from the string.
                    val = (int)val;
                    percentage = "";
                    break;
                }
            }

            return $"{name}+{val}{percentage}{dot}";
        }

        private void CuiLianMingGeBuffItem()
        {
            // Validated locally first. ProcessCommonRequest then gets the result together with the
            // location id, item id and buff id, in that order.
            var validationResult = DataValidation.ValidateCuiLianMingGeBuffItem(player, mingGeItem.LocationId, mingGeItem.Id, buffItem.Id);
            ProcessCommonRequest(validationResult, RequestType.CuiLianMingGeBuffItem, mingGeItem.LocationId, mingGeItem.Id, buffItem.Id);
        }
    }
}
