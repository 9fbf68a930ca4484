/*
 * Stores the ids of LunHui reached and derives the buff and display strings from the highest id.
 * Restore looks that id up by position in GameData.Instance.LunHuis, so ids are treated as
 * 1-based.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
    [Serializable]
    public class LunHui : IRestorable
    {
        public static int ActivedLevel = 501;
        [SavableAttribute]
        public List<int> LunHuis;
        [SavableAttribute]
        public int UsedLunHuiCount;

        public double Buff = 1;
        public string BuffString;
        public string LunHuiName;

        public LunHui()
        {
            LunHuis = new List<int>();
        }
        public void Restore()
        {
            // With no ids, Buff stays at its current value (1 on a new object) and the strings are
            // left unchanged.
            if (LunHuis.Count > 0)
            {
                int maxLunHuiId = 0;
                foreach (var item in LunHuis)
                {
                    if (maxLunHuiId < item)
                    {
                        maxLunHuiId = item;
                    }
                }
                var lunHuiData = GameData.Instance.LunHuis[maxLunHuiId - 1];

                // A configured Buff of 25 percent gives a multiplier of 1.25.
                Buff = (lunHuiData.Buff + 100d) / 100d;
                BuffString = new Number(lunHuiData.Buff).ToUnitString(Colors.Green, "%", 2);
                LunHuiName = Helper.GetColoredText(lunHuiData.Name, lunHuiData.ColorId);
            }
        }
    }
}
