/*
 * Reward summary dialog that takes "title" and "rewards" strings and closes on either the mask or
 * the Yes button. DisplayRewards accepts "Type:amount" entries joined by '|', a single
 * "Type:amount", or any other text, which is shown unchanged. Each amount gets a unit suffix
 * chosen by its resource type. It is then colored red when negative, or green with a plus sign
 * otherwise, and placed after the resource's display name.
 */
using System.Text;
using System.Resources;
using UnityEngine.UI;
using XiuZhen.Data;
using System;

namespace XiuZhen.Client.UI
{
    public class RewardsDialogUI : BaseUI
    {
        private Button maskButton;
        private Button yesButton;
        private Text rewardsText;
        private Text titleText;
        protected override bool IsReturnable => false;

        protected override void StartCore()
        {
            this.maskButton = this.GetChildComponent<Button>("ButtonMask");
            this.maskButton.onClick.AddListener(this.ButtonYesClicked);
            this.yesButton = this.GetChildComponent<Button>("ButtonYes");
            this.yesButton.onClick.AddListener(this.ButtonYesClicked);
            this.rewardsText = this.GetChildComponent<Text>("ShiDaoRewards");
            this.titleText = this.GetChildComponent<Text>("Header/TextName");
            this.titleText.text = this.Get<string>("title");

            this.rewardsText.text = this.DisplayRewards(this.Get<string>("rewards"));
        }

        /// <summary>
        /// rewards must not be null, because Contains is called on it first.
        /// </summary>
        private string DisplayRewards(string rewards)
        {
            var stringBuilder = new StringBuilder();
            // In the multi-entry form, such as "Exp:30|DaoHang:400", any entry without a colon is
            // skipped.
            if (rewards.Contains("|"))
            {
                var rewardArray = rewards.Split('|');
                foreach (var reward in rewardArray)
                {
                    if (reward.Contains(":"))
                    {
                        var parameters = reward.Split(':');
                        // Enum.Parse is case-sensitive and throws when the name is not a
                        // ResourceType member, so entry names must match the enum exactly.
                        var type = (ResourceType)Enum.Parse(typeof(ResourceType), parameters[0]);
                        var rewardNumber = parameters[1];

                        // In this branch, a zero or non-numeric amount drops the whole entry.
                        if (!long.TryParse(rewardNumber, out var value) || value == 0)
                        {
                            continue;
                        }
                        switch (type)
                        {
                            // DaoHang amounts are converted to years and days, and the years part
                            // is left out when it is zero.
                            case ResourceType.DaoHang:
                                var daoHangValue = DaoHang.GetDaoHangValue(value);
                                if (daoHangValue.Years > 0)
                                {
                                    rewardNumber = $"{daoHangValue.Years}年{daoHangValue.Days}天";
                                }
                                else
                                {
                                    rewardNumber = $"{daoHangValue.Days}天";
                                }

                                break;
                            // Exp amounts get a minutes suffix, and every other type gets a points
                            // suffix.
                            case ResourceType.Exp:
                                rewardNumber += "分钟";
                                break;
                            default:
                                rewardNumber += "点";
                                break;
                        }

                        // A negative value already carries its minus sign, so only positive values
                        // get an explicit '+'. For example, -5 turns red as " -5…" and 5 turns
                        // green as " +5…".
                        rewardNumber = value < 0 ? Helper.GetColoredText(" " + rewardNumber, Colors.Red) : Helper.GetColoredText(" +" + rewardNumber, Colors.Green);

                        var typeValue = Constant.GetResourceName(type);

                        stringBuilder.Append(typeValue);
                        // Each shown entry ends with a newline, so the result has one line per
                        // reward.
                        stringBuilder.AppendLine(rewardNumber);
                    }
                }

                return stringBuilder.ToString();
            }
            else if (rewards.Contains(":"))
            {
                var parameters = rewards.Split(':');
                var type = (ResourceType)Enum.Parse(typeof(ResourceType), parameters[0]);
                var rewardNumber = parameters[1];

                // Unlike the multi-entry branch, a zero or unparsable amount is not dropped here.
                // The line is still written with the raw amount text, uncolored and without a
                // unit.
                if ((long.TryParse(rewardNumber, out var value) && value != 0))
                {
                    switch (type)
                    {
                        case ResourceType.DaoHang:
                            var daoHangValue = DaoHang.GetDaoHangValue(value);
                            if (daoHangValue.Years > 0)
                            {
                                rewardNumber = $"{daoHangValue.Years}年{daoHangValue.Days}天";
                            }
                            else
                            {
                                rewardNumber = $"{daoHangValue.Days}天";
                            }

                            break;
                        case ResourceType.Exp:
                            rewardNumber += "分钟";
                            break;
                        default:
                            rewardNumber += "点";
                            break;
                    }

                    rewardNumber = value < 0 ? Helper.GetColoredText(" " + rewardNumber, Colors.Red) : Helper.GetColoredText(" +" + rewardNumber, Colors.Green);
                }

                var typeValue = Constant.GetResourceName(type);

                stringBuilder.Append(typeValue);
                stringBuilder.AppendLine(rewardNumber);

                return stringBuilder.ToString();
            }
            else
            {
                return rewards;
            }
        }

        private void ButtonYesClicked()
        {
            UIManager.HideIUI(this);
        }
    }
}
