/*
 * Renders one title entry from a two-element int array set as "chenghao", where index 1 is the
 * title id and index 0 is a second number. Index 0 is a location id for ids up to 5 and a level
 * number shown after the name otherwise. UpdateCore picks the button caption by comparing the
 * entry with the player's active title, then looks up the title data by id and fills the name,
 * description and bonus text. The button sends an activation request for this entry.
 */
using System;
using UnityEngine.UI;
using XiuZhen.Data;
using UnityEngine;

namespace XiuZhen.Client.UI
{
    public class ChengHaoItemUI : BaseUI
    {
        private Text nameText;
        private Text buffText;
        private Text descriptionText;
        private Text buttonText;
        private Button activeButton;
        private int[] chengHao;
        private Player player;

        protected override void StartCore()
        {
            this.chengHao = this.Get<int[]>("chenghao");
            this.player = Global.Player;

            this.nameText = this.GetChildComponent<Text>("TextName");
            this.buffText = this.GetChildComponent<Text>("TextBuff");
            this.activeButton = this.GetChildComponent<Button>("ButtonActive");
            this.buttonText = this.activeButton.GetChildComponent<Text>("Text");
            this.descriptionText = this.GetChildComponent<Text>("TextDescription");

            this.activeButton.onClick.AddListener(this.ActiveClick);
        }

        protected override void UpdateCore()
        {
            // The caption is Active only when the ids match and either the locations match or
            // index 0 is zero. Example with active id 3 at location 2: entries [2,3] and [0,3]
            // read Active, and [1,3] reads Inactive.
            if ((this.player.ChengHao.ActiveId != this.chengHao[1] || this.player.ChengHao.ActiveLocation != this.chengHao[0])
                && (this.player.ChengHao.ActiveId != this.chengHao[1] || this.chengHao[0] != 0))
            {
                this.buttonText.text = Constant.Inactive;
            }
            else
            {
                this.buttonText.text = Constant.Active;
            }

            var chengHaoData = GameData.Instance.ChengHaos.Find(c => c.Id == this.chengHao[1]);
            // Ids up to 5 are location-bound, so the data name and description are format strings
            // whose {0} is filled with the location's name.
            if (this.chengHao[1] <= 5)
            {
                var locationData = GameData.Instance.Locations.Find(l => l.Id == this.chengHao[0]);
                this.nameText.text = Helper.GetColoredText(string.Format(chengHaoData.Name, locationData.Name), chengHaoData.ColorId);

                this.descriptionText.text = string.Format(chengHaoData.Description, locationData.Name);
                this.buffText.text = $"获得修为增加{chengHaoData.Buff}%";
            }
            else
            {
                // A positive index 0 with a color id above ChengHao.UpgradeIndex adds a "·N"
                // suffix and an extra N × (ColorId − UpgradeIndex)² / 100 percent. For example, N
                // = 3 and a difference of 2 gives 3 × 4 / 100 = 0.12.
                if (this.chengHao[0] > 0 && chengHaoData.ColorId > ChengHao.UpgradeIndex)
                {
                    this.nameText.text = Helper.GetColoredText(chengHaoData.Name + "·" + this.chengHao[0], chengHaoData.ColorId);
                    this.buffText.text = $"获得修为增加{chengHaoData.Buff}%（+{this.chengHao[0] * (Math.Pow(chengHaoData.ColorId - ChengHao.UpgradeIndex, 2) / 100)}%）";
                }
                else
                {
                    this.nameText.text = Helper.GetColoredText(chengHaoData.Name, chengHaoData.ColorId);
                    this.buffText.text = $"获得修为增加{chengHaoData.Buff}%";
                }

                this.descriptionText.text = chengHaoData.Description;
            }

            this.NeedUpdate = false;
        }

        private void ActiveClick()
        {
            // The request sends the id first and index 0 second, which is the reverse of the
            // array's order.
            this.SendCommonRequest(RequestType.ActiveChengHao, this.chengHao[1], this.chengHao[0]);
        }
    }
}
