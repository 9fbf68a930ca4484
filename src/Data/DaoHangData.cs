/*
 * Record of cost and gain settings that, unlike most records here, lacks the Serializable
 * attribute.
 */
namespace XiuZhen.Data {
    public class DaoHangData : BaseData {
        public double CostSecond;
        public int CostExpInMinutes;
        public int MaxCostExpInMinutes;
        public int MinGain;
        public int MaxGain;
        public int GainDecreasePercentage;
        public int MinGainPercentage;

    }

}
