/*
 * Response messages serialised as tagged fields: each model's Write emits its fields through
 * Helper with a small per-class tag byte, and Read receives one tag and fills the matching field.
 * Because Read dispatches by tag, field order in Write does not matter, but tag values must match
 * on both sides. Each model reports its message kind through Type, taken from ResponseType, except
 * CommonListsResponse, where the caller supplies it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using XiuZhen.Data;

namespace XiuZhen.Data
{
    public class BattleResponseModel : DataModel
    {
        public BattleResultType BattleType;

        public string Rival;

        public bool IsScuessful;

        public List<BattleRecord> Records;

        public string Rewards;

        public int JiFen;

        public List<string> Members;

        public override short Type
        {
            get { return (short)ResponseType.BattleResponse; }
        }

        /// <summary>
        /// Defaults to -1 and is always written, so a reader sees -1 when no item was set.
        /// </summary>
        public int JinDiItemId = -1;

        /// <summary>
        /// Delegates with an empty rival so Rewards, Records and Members are never null after
        /// construction.
        /// </summary>
        public BattleResponseModel() : this(string.Empty)
        {
        }

        public BattleResponseModel(string rival)
        {
            Rewards = string.Empty;
            Rival = rival;
            Records = new List<BattleRecord>();
            Members = new List<string>();
        }

        /// <summary>
        /// Wire tags; changing a value breaks compatibility with messages already encoded with the
        /// old tag.
        /// </summary>
        private class Types
        {
            public const byte BattleType = 1;
            public const byte Rival = 2;
            public const byte IsScuessful = 3;
            public const byte Records = 4;
            public const byte Rewards = 5;
            public const byte JiFen = 6;
            public const byte Members = 7;
            public const byte JinDiItemId = 8;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.BattleType:
                    BattleType = (BattleResultType) Helper.ReadNumber(br);
                    break;
                case Types.Rival:
                    Rival = Helper.ReadString(br);
                    break;
                case Types.Members:
                    // Members travel as one semicolon-joined string; with RemoveEmptyEntries an
                    // empty list round-trips as empty and empty names are dropped, while a name
                    // containing ';' would come back split.
                    Members = new List<string>(Helper.ReadString(br).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    break;
                case Types.IsScuessful:
                    // Any value other than 1 reads as false.
                    IsScuessful = (Helper.ReadNumber(br) == 1);
                    break;
                case Types.Rewards:
                    Rewards = Helper.ReadString(br);
                    break;
                case Types.JiFen:
                    JiFen = (int) Helper.ReadNumber(br);
                    break;
                case Types.Records:
                    // The count precedes the records, and each record is appended to the existing
                    // list rather than replacing it.
                    var count = (int) Helper.ReadNumber(br);
                    for (var i = 0; i < count; i++)
                    {
                        var record = new BattleRecord();
                        record.Read(br);
                        Records.Add(record);
                    }

                    break;
                case Types.JinDiItemId:
                    JinDiItemId = (int) Helper.ReadNumber(br);
                    break;
            }
        }

        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.BattleType, (int) BattleType);
            Helper.WriteString(bw, Types.Rival, Rival);
            Helper.WriteString(bw, Types.Members, string.Join(";", Members));
            Helper.WriteNumber(bw, Types.IsScuessful, IsScuessful ? 1 : 0);
            // Rewards is omitted when empty; the reader then keeps the string.Empty set by the
            // constructor.
            if (!string.IsNullOrEmpty(Rewards)) Helper.WriteString(bw, Types.Rewards, Rewards);
            Helper.WriteNumber(bw, Types.JiFen, JiFen);
            // The record count goes out as a tagged number, followed directly by each record as
            // BattleRecord writes it, matching the loop in Read.
            Helper.WriteNumber(bw, Types.Records, Records.Count);
            for (var i = 0; i < Records.Count; i++)
            {
                Records[i].Write(bw);
            }
            Helper.WriteNumber(bw, Types.JinDiItemId, JinDiItemId);
        }
    }

    /// <summary>
    /// Carries an Id plus six integer attributes, each on its own tag from 1 to 7.
    /// </summary>
    public class ChongWuAttributeResponseModel : DataModel
    {
        public int Id;

        public int Attr1;
        public int Attr2;
        public int Attr3;
        public int Attr4;
        public int Attr5;
        public int Attr6;
        public override short Type => (short)ResponseType.ChongWuAttribute;

        private class Types
        {
            public const byte Id = 1;
            public const byte Attr1 = 2;
            public const byte Attr2 = 3;
            public const byte Attr3 = 4;
            public const byte Attr4 = 5;
            public const byte Attr5 = 6;
            public const byte Attr6 = 7;
        }


        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Id: Id = (int) Helper.ReadNumber(br); break;
                case Types.Attr1: Attr1 = (int) Helper.ReadNumber(br); break;
                case Types.Attr2: Attr2 = (int) Helper.ReadNumber(br); break;
                case Types.Attr3: Attr3 = (int) Helper.ReadNumber(br); break;
                case Types.Attr4: Attr4 = (int) Helper.ReadNumber(br); break;
                case Types.Attr5: Attr5 = (int) Helper.ReadNumber(br); break;
                case Types.Attr6: Attr6 = (int) Helper.ReadNumber(br); break;
            }
        }

        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.Id, Id);
            Helper.WriteNumber(bw, Types.Attr1, Attr1);
            Helper.WriteNumber(bw, Types.Attr2, Attr2);
            Helper.WriteNumber(bw, Types.Attr3, Attr3);
            Helper.WriteNumber(bw, Types.Attr4, Attr4);
            Helper.WriteNumber(bw, Types.Attr5, Attr5);
            Helper.WriteNumber(bw, Types.Attr6, Attr6);
        }
    }

    public class ChongWuResponseModel : DataModel
    {
        public int YaoHun;
        public int NeiDan;
        public override short Type => (short)ResponseType.ChongWu;

        private class Types
        {
            public const byte ChongWuItem = 1;
            public const byte YaoHun = 2;
            public const byte NeiDan = 3;
        }

        /// <summary>
        /// String payload sent under the ChongWuItem tag; defaults to empty.
        /// </summary>
        public string ChongWuItemJson = "";

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.YaoHun: YaoHun = (int) Helper.ReadNumber(br); break;
                case Types.ChongWuItem: ChongWuItemJson = Helper.ReadString(br); break;
                case Types.NeiDan: NeiDan = (int) Helper.ReadNumber(br); break;
            }
        }

        /// <summary>
        /// Written in a different order from the tag numbers, which is harmless because Read
        /// matches by tag.
        /// </summary>
        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.YaoHun, YaoHun);
            Helper.WriteNumber(bw, Types.NeiDan, NeiDan);
            Helper.WriteString(bw, Types.ChongWuItem, ChongWuItemJson);
        }
    }

    public class CommonListsResponse : DataModel
    {
        /// <summary>
        /// Message kind chosen at construction; the parameterless constructor leaves it 0.
        /// </summary>
        private short type;

        public override short Type
        {
            get { return type; }
        }

        public List<long> Results = new List<long>();

        public CommonListsResponse()
        {
        }

        public CommonListsResponse(ResponseType type)
        {
            this.type = (short) type;
        }

        /// <summary>
        /// Appends values in argument order; with no arguments nothing changes.
        /// </summary>
        public void Add(params long[] items)
        {
            Results.AddRange(items);
        }

        private class Types
        {
            public const byte Results = 1;
        }

        protected override void Read(BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Results:
                    var count = (int) Helper.ReadNumber(br);
                    for (var i = 0; i < count; i++)
                    {
                        // Discards the per-item tag byte, matching the 0 tag Write passes for each
                        // value.
                        br.ReadByte();
                        var value = Helper.ReadNumber(br);
                        Results.Add(value);
                    }

                    break;
            }
        }

        protected override void Write(BinaryWriter bw)
        {
            Helper.WriteNumber(bw, Types.Results, Results.Count);
            foreach (var i in Results)
            {
                // Each value is written as a tagged number with tag 0, after the count written
                // under the Results tag.
                Helper.WriteNumber(bw, 0, i);
            }
        }
    }
}
