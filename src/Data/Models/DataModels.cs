/*
 * Defines request messages that serialize to a flat binary layout: a two-byte message type
 * followed by tagged fields. DataModel.ToBytes writes the concrete subclass's Type and then calls
 * its Write override. FromBytes skips the type prefix, then repeatedly reads one tag byte and
 * hands it to the subclass's Read override until the stream is exhausted. Each subclass gives its
 * fields private one-byte tags in a nested Types class and encodes values through Helper's string
 * and number routines. RequestType holds the type codes the models return.
 */
using System;
using System.IO;
using System.Linq;

namespace XiuZhen.Data
{
    /// <summary>
    /// Base for all request models: a subclass supplies Type, Write and Read, and its Write and
    /// Read must use the same tags for the same fields.
    /// </summary>
    public abstract class DataModel
    {
        /// <summary>
        /// Two-byte code placed at the start of every ToBytes result; the subclasses here take it
        /// from RequestType or from their constructor.
        /// </summary>
        public abstract short Type { get; }

        public byte[] ToBytes()
        {
            // The output is the type prefix plus whatever Write emits, with no overall length or
            // field count; FromBytes finds the end of the fields by reaching the end of the buffer
            // instead.
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            // BitConverter uses the host's byte order, so on a little-endian machine Authenticate
            // (1) becomes 01 00; writing a byte array through BinaryWriter adds no length prefix.
            var typeBytes = BitConverter.GetBytes(Type);
            bw.Write(typeBytes);
            Write(bw);

            // The buffer is copied out first; closing the writer afterwards also closes the memory
            // stream.
            var result = ms.ToArray();

            bw.Close();
            return result;
        }

        public void FromBytes(byte[] bytes)
        {
            var ms = new MemoryStream(bytes);
            var br = new BinaryReader(ms);

            // The two type bytes are discarded, not compared with Type, so the caller must pick
            // the model class that matches the message. With fewer than two bytes, ReadBytes
            // returns what is there, the loop never runs, and every field keeps its value.
            br.ReadBytes(2);

            // Each pass consumes a tag byte, and Read must then consume exactly that field's
            // value, otherwise the next tag is taken from inside a value. Tags that never appear
            // leave their fields at their constructor values.
            while (br.BaseStream.Position != br.BaseStream.Length)
            {
                var typeIndex = br.ReadByte();
                Read(br, typeIndex);
            }

            br.Close();
        }

        /// <summary>
        /// The default writes nothing, so a model that does not override it serializes to just the
        /// two type bytes.
        /// </summary>
        protected virtual void Write(BinaryWriter bw)
        {
        }

        /// <summary>
        /// The default consumes nothing for any tag.
        /// </summary>
        protected virtual void Read(BinaryReader br, byte type)
        {
        }
    }

    /// <summary>
    /// Message type codes carried in the two-byte prefix; values with no constant here, such as 6
    /// or 11 to 25, have no named request in this class.
    /// </summary>
    public class RequestType
    {
        public const short Authenticate = 1;
        public const short UpgradeSkill = 2;
        public const short Register = 3;
        public const short UpgradePlayer = 4;
        public const short Heartbeat = 5;
        public const short ViewAd = 7;
        public const short GetXianYuan = 8;
        public const short UpgradePractice = 9;
        public const short Ranking = 10;
        public const short MultiplyExp = 26;
        public const short AddExp = 27;
        public const short WuDao = 28;
        public const short WuDaoStatus = 29;
        public const short ExploreFuDi = 30;
        public const short FudiStatus = 31;
        public const short SweepFudi = 32;
        public const short SweepFudiStatus = 33;
        public const short PoJie = 36;
        public const short PoJieStatus = 37;
        public const short DaoZhong = 38;

        public const short GanWuDaoZhong = 39;
        public const short StartMiJing = 40;
        public const short StopMiJing = 41;
        public const short GetMiJingStatus = 42;
        public const short GanWu = 43;
        public const short ActiveChengHao = 44;
        public const short LocationPopulations = 45;
        public const short DaoHangWuDao = 46;
        public const short DaoHangWuDaoStatus = 47;
        public const short ResetPassword = 48;
        public const short ChangeDaoHao = 49;
        public const short LunHui = 50;
        public const short BiShi = 51;
        public const short AddLevel = 52;
        public const short AutoPractice = 53;
        public const short LocationZhongZuStatus = 54;
        public const short ChangeZhongZu = 55;
        public const short DaoGuoStatus = 56;
        public const short RongHeTianDao = 57;
        public const short JiHuoDaoGuo = 58;
        public const short SellDaoGuo = 59;
        public const short UpgradeDaoGuo = 60;
        public const short ShiDaoTiaoZhan = 61;
        public const short UpdateRongHeTianDao = 62;
        public const short TiaoZhanZuZhang = 63;
        public const short ShouHuJinDi = 64;
        public const short GetShouHuJinDiStatus = 65;
        public const short TiaoZhanJinDi = 66;
        public const short DingZhiChengHao = 67; // 定制称号
        public const short ActiveDingZhiChengHao = 68; // 激活定制称号

        public const short ActiveTianFu = 69;
        public const short UpgradeTianFu = 70;
        public const short UpgradeXiangXing = 71;
        public const short ResetXiangXing = 72;
        public const short ResetTianFu = 73;


        public const short UpgradeDaoShu = 74;

        public const short HuaDao = 75;
        public const short HeDao = 76;
        public const short NingDao = 77;

        public const short AutoRongHeStatus = 78;
        public const short AutoRongHeTianDao = 79; // 自动合道开始
        public const short WenDao = 80;
        public const short WenDaoStatus = 81;
        public const short QianNeng = 82;
        public const short QianNengStatus = 83;
        public const short XunDao = 84;
        public const short XunDaoStatus = 85;
        public const short UpgradeDaoFa = 86;
        public const short JiHuoDaoFa = 87;
        public const short MoveDaoFa = 88;
        public const short HuaLing = 89;
        public const short SuDao = 90;
        public const short YuDao = 91;
        public const short UpgardeQiDao = 92;
        public const short UpgardeLuDing = 93;
        public const short UpgardeZhuangBei = 94;
        public const short EnhanceZhuangBei = 95;
        public const short TiaoZhanQiLing = 96;
        public const short GetQiLing = 97;
        public const short AttackWorldBoss = 98;
        public const short GetJiYuan = 99;
        public const short GetWorldBossInfo = 100;
        public const short WorldBossLogs = 101;
        public const short AddShiDaoBuff = 102;
        public const short SetPassword2 = 103;
        public const short ResetPasswordByPwd2 = 104;
        public const short DeleteAccount = 105;
        // 阴德
        public const short GongDeBuyChangeName = 106;
        public const short GongDeBuyChangeZhongZu = 107;

        public const short ZhuZaoMingGe = 108;
        public const short AutoZhuZaoMingGeStatus = 109;
        public const short ZhuZaoMingGeStatus = 110;
        public const short AutoZhuZaoMingGe = 111;
        public const short RongLianMingHun = 112;
        public const short RongZhuMingHun = 113;
        public const short ActiveMingGe = 114;
        public const short RongLianMingGe = 115;
        public const short ChongZhuMingGe = 116;

        public const short CuiLianMingGeBuffItem = 117;
        public const short ShengJieMingGe = 118;

        public const short PrepareAd = 119;
        public const short UpgradeYuDao = 120;
        public const short TiaoZhanYaoYu = 121;
        public const short SweepYaoYu = 122;

        public const short SweepYaoYuStatus = 123;
        public const short ReleasePet = 124;
        public const short QiYueChongWu = 125;
        public const short EnhanceChongWu = 126;
        public const short PracticeChongWu = 127;
        public const short GetPoJieZhe = 128;
        public const short AttackPoJieZhe = 129;
        public const short ResetDaoFa = 130;

        public const short AddResource = 131;
        public const short FeiShengChongWu = 132;
        public const short ChuanChengChongWu = 133;
        public const short AutoHeDao = 134;
        public const short AutoHeHun = 135;

        public const short UniverseInfo = 136;
        public const short RequestRuJie = 137;
        public const short InviteRuJie = 138;
        public const short CreateUniverse = 139;
        public const short RetreiveMessageGifts = 140;
        public const short AcceptUniverseInvite = 141;
        public const short AcceptUniverseRequest = 142;
        public const short ConsumMessageGift = 143;
        public const short UniverseRanking = 144;
        public const short TaSuiXuKong = 145;
        public const short TaSuiXuKongStatus = 146;
        public const short UpgradeUniverse = 147;
        public const short ZaoHua = 148;
        public const short LianHuaJieLing = 149;
        public const short LianHuaJieLingStatus = 150;
        public const short AssignJieWei = 151;
        public const short RemoveJieWei = 152;
        public const short UpgradeUniverseJieWei = 153;
        public const short AdjustFaZhe = 154;
        public const short LingWuFaZhe = 155;
        public const short LingWuFaZheStatus = 156;
        public const short UpgradeUniverseFaZhe = 157;
        public const short AttackXinMo = 158;

        public const short InviteCrews = 159;
        
    }

    /// <summary>
    /// Login request carrying three strings under the fixed Authenticate type.
    /// </summary>
    public class AuthenticateRequestModel : DataModel
    {
        public string UserName, Password, Platform;

        public override short Type
        {
            get { return RequestType.Authenticate; }
        }

        /// <summary>
        /// Starting from empty strings means none of the three fields is null before FromBytes
        /// fills them in.
        /// </summary>
        public AuthenticateRequestModel() : this("", "", "")
        {
        }

        public AuthenticateRequestModel(string userName, string password, string platform)
        {
            UserName = userName;
            Password = password;
            Platform = platform;
        }

        private class Types
        {
            public const byte UserName = 1;
            public const byte Password = 2;
            public const byte Platform = 3;
        }

        /// <summary>
        /// Fields may arrive in any order; a tag that appears twice overwrites the earlier value.
        /// </summary>
        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.UserName:
                    UserName = Helper.ReadString(br);
                    break;
                case Types.Password:
                    Password = Helper.ReadString(br);
                    break;
                case Types.Platform:
                    Platform = Helper.ReadString(br);
                    break;
            }
        }

        /// <summary>
        /// All three fields are always written, in tag order 1, 2, 3, even when a string is empty.
        /// </summary>
        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteString(bw, Types.UserName, UserName);
            Helper.WriteString(bw, Types.Password, Password);
            Helper.WriteString(bw, Types.Platform, Platform);
        }
    }

    /// <summary>
    /// Generic request whose message type is chosen by the caller, with optional numeric and text
    /// fields.
    /// </summary>
    public class CommonRequestModel : DataModel
    {
        /// <summary>
        /// Set only by the constructor and not read back by FromBytes, so an instance built with
        /// the parameterless constructor reports type 0 even after FromBytes.
        /// </summary>
        private short type;

        /// <summary>
        /// A null field is treated as absent and is left out of the serialized form.
        /// </summary>
        public int? Id = null;

        public int? Count = null;

        public int? Quality = null;

        public string Name = null;

        public string Message = null;

        public override short Type
        {
            get { return type; }
        }

        public CommonRequestModel()
        {
        }

        public CommonRequestModel(short type)
        {
            this.type = type;
        }

        private class Types
        {
            public const byte Id = 1;
            public const byte Count = 2;
            public const byte Quality = 3;
            public const byte Name = 4;
            public const byte Message = 5;
        }

        /// <summary>
        /// Numeric fields come back from Helper.ReadNumber and are cast to int; string fields are
        /// read as-is.
        /// </summary>
        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Id:
                    Id = (int) Helper.ReadNumber(br);
                    break;
                case Types.Count:
                    Count = (int) Helper.ReadNumber(br);
                    break;
                case Types.Quality:
                    Quality = (int) Helper.ReadNumber(br);
                    break;
                case Types.Name:
                    Name = Helper.ReadString(br);
                    break;
                case Types.Message:
                    Message = Helper.ReadString(br);
                    break;
            }
        }

        /// <summary>
        /// Only fields holding a value are emitted. Example: Id = 5, Count null, Name "" writes the
        /// prefix and only the Id field; reading that back leaves Count and Name null, so an empty
        /// string arrives as null.
        /// </summary>
        protected override void Write(BinaryWriter bw)
        {
            if (Id.HasValue)
            {
                Helper.WriteNumber(bw, Types.Id, Id.Value);
            }

            if (Count.HasValue)
            {
                Helper.WriteNumber(bw, Types.Count, Count.Value);
            }

            if (Quality.HasValue)
            {
                Helper.WriteNumber(bw, Types.Quality, Quality.Value);
            }

            if (!string.IsNullOrEmpty(Name))
            {
                Helper.WriteString(bw, Types.Name, Name);
            }

            if (!string.IsNullOrEmpty(Message))
            {
                Helper.WriteString(bw, Types.Message, Message);
            }
        }
    }

    /// <summary>
    /// Request carrying up to three free-form strings under a caller-chosen type.
    /// </summary>
    public class InputValuesRequestModel : DataModel
    {
        private short type;

        public string Value1;

        public string Value2;

        public InputValuesRequestModel()
        {
        }

        /// <summary>
        /// The third value is optional; left at null it is omitted by Write.
        /// </summary>
        public InputValuesRequestModel(short type, string value1, string value2, string value3 = null)
        {
            this.type = type;
            Value1 = value1;
            Value2 = value2;
            Value3 = value3;
        }

        public override short Type
        {
            get { return type; }
        }

        private class Types
        {
            public const byte Value1 = 1;
            public const byte Value2 = 2;
            public const byte Value3 = 3;
        }

        /// <summary>
        /// Value3 belongs with Value1 and Value2 and travels under tag 3.
        /// </summary>
        public string Value3;

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Value1:
                    Value1 = Helper.ReadString(br);
                    break;
                case Types.Value2:
                    Value2 = Helper.ReadString(br);
                    break;
                case Types.Value3:
                    Value3 = Helper.ReadString(br);
                    break;
            }
        }

        /// <summary>
        /// Null or empty values are skipped. Example: Value1 "a", Value2 "", Value3 "c" writes tags
        /// 1 and 3 only, and a reader leaves Value2 at whatever it held before.
        /// </summary>
        protected override void Write(BinaryWriter bw)
        {
            if (!string.IsNullOrEmpty(Value1)) Helper.WriteString(bw, Types.Value1, Value1);
            if (!string.IsNullOrEmpty(Value2)) Helper.WriteString(bw, Types.Value2, Value2);
            if (!string.IsNullOrEmpty(Value3)) Helper.WriteString(bw, Types.Value3, Value3);
        }
    }

    /// <summary>
    /// Account creation request with the fixed Register type, three strings and a numeric gender.
    /// </summary>
    public class RegisterRequestModel : DataModel
    {
        public string UserName, Password, Name;
        /// <summary>
        /// Gender is written through Helper.WriteNumber and read back through ReadNumber with a
        /// cast to int.
        /// </summary>
        public int Gender;

        public override short Type
        {
            get { return RequestType.Register; }
        }

        /// <summary>
        /// Used before FromBytes; the string fields stay null until their tags are read.
        /// </summary>
        public RegisterRequestModel()
        {
        }

        public RegisterRequestModel(string userName, string password, string name, int gender)
        {
            UserName = userName;
            Password = password;
            Name = name;
            Gender = gender;
        }

        private class Types
        {
            public const byte UserName = 1;
            public const byte Password = 2;
            public const byte Name = 3;
            public const byte Gender = 4;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.UserName:
                    UserName = Helper.ReadString(br);
                    break;
                case Types.Password:
                    Password = Helper.ReadString(br);
                    break;
                case Types.Name:
                    Name = Helper.ReadString(br);
                    break;
                case Types.Gender:
                    Gender = (int) Helper.ReadNumber(br);
                    break;
            }
        }

        /// <summary>
        /// Unlike CommonRequestModel, every field is written on each call, with nothing omitted.
        /// </summary>
        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteString(bw, Types.UserName, UserName);
            Helper.WriteString(bw, Types.Password, Password);
            Helper.WriteString(bw, Types.Name, Name);
            Helper.WriteNumber(bw, Types.Gender, Gender);
        }
    }
}
