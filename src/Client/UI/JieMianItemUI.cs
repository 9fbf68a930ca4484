/*
 * Renders one location row. StartCore reads the "locationId" and "population" values that
 * JieMianUI.FillContentCore sets on it, looks the location up in GameData, and writes its name,
 * description and population into three child texts. UpdateCore only clears NeedUpdate.
 */
using System;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    /// <summary>
    /// 界面UI
    /// </summary>
    public class JieMianItemUI : BaseUI
    {
        private UnityEngine.UI.Text nameText;
        private UnityEngine.UI.Text buffText;
        private UnityEngine.UI.Text descriptionText;        

        protected override void StartCore()
        {
            nameText = GetChildComponent<UnityEngine.UI.Text>("TextName");
            buffText = GetChildComponent<UnityEngine.UI.Text>("TextBuff");
            descriptionText = GetChildComponent<UnityEngine.UI.Text>("TextCost");
            
            var locationId = Get<int>("locationId");
            var population = Get<int>("population");
            var location = GameData.Instance.Locations.Find(l => l.Id == locationId);
            var daoZhongDescription = "";
            // Only location ids above 3 get the extra green suffix; for other ids the name is
            // followed by a single trailing space.
            if (locationId > 3)
            {
                daoZhongDescription = Helper.GetColoredText("悟性+1", Colors.Green);
            }
            nameText.text = Helper.GetColoredText(location.Name, location.ColorId) + " " + daoZhongDescription;
            descriptionText.text = location.Description;           
            buffText.text = $"此界目前拥有修真者 {population}";
        }

        protected override void UpdateCore()
        {
            NeedUpdate = false;
        }
    }
}
