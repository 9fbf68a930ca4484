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
            if (LunHuis.Count > 0)
            {
                int tianGongId = 0;
                foreach (var item in LunHuis)
                {
                    if (tianGongId < item)
                    {
                        tianGongId = item;
                    }
                }
                var tianGong = GameData.Instance.LunHuis[tianGongId - 1];

                Buff = (tianGong.Buff + 100d) / 100d;
                BuffString = new Number(tianGong.Buff).ToUnitString(Colors.Green, "%", 2);
                LunHuiName = Helper.GetColoredText(tianGong.Name, tianGong.ColorId);
            }
        }
    }
}
