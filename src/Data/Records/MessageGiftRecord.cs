/*
 * Converts a MessageGift to and from a tagged binary stream through the BaseRecord hooks.
 * WriteCore sends each value with a one-byte tag from Types. ReadCore receives one tag at a time
 * and sets the matching MessageGift property, so the order of fields on the wire does not matter
 * to the reader. Numbers and enums use Helper's number encoding, and text uses its string
 * encoding.
 */
using System;
using System.Linq;

namespace XiuZhen.Data
{
    public class MessageGiftRecord : BaseRecord
    {
        /// <summary>
        /// Tag bytes that name each field in the stream. ReadCore matches on these numbers alone,
        /// so a value must not change once data has been written with it.
        /// </summary>
        private class Types
        {
            public const byte Id = 1;
            public const byte MessageType = 2;
            public const byte Title = 3;
            public const byte ResourceType = 4;
            public const byte Count = 5;
            public const byte Message = 6;
            public const byte Detials = 7;

            public const byte UniverseName = 8;
            public const byte PlayerName = 9;
            public const byte Timestamp = 10;
        }

        public MessageGift MessageGift;

        protected override int FieldCount => 9;

        /// <summary>
        /// Starts from a fresh MessageGift so that ReadCore has an object whose properties it can
        /// set.
        /// </summary>
        public MessageGiftRecord() : this(new MessageGift())
        {
        }

        public MessageGiftRecord(MessageGift messageGift)
        {
            MessageGift = messageGift;
        }

        /// <summary>
        /// A tag with no matching case falls through the switch, and nothing is read in this
        /// method.
        /// </summary>
        protected override void ReadCore(System.IO.BinaryReader br, byte type)
        {
            switch (type)
            {
                case Types.Id:
                    MessageGift.Ident = Helper.ReadString(br);
                    break;
                case Types.MessageType:
                    // Enums are written as their int value and cast back here, so the stored form
                    // is the enum's numeric value.
                    MessageGift.MessageType = (MessageType)Helper.ReadNumber(br);
                    break;
                case Types.ResourceType:
                    MessageGift.ResourceType = (ResourceType)Helper.ReadNumber(br);
                    break;
                case Types.Title:
                    MessageGift.Title = Helper.ReadString(br);
                    break;
                case Types.Message:
                    MessageGift.Message = Helper.ReadString(br);
                    break;
                case Types.Count:
                    // Count was written from an int, so narrowing the number back to int restores
                    // it.
                    MessageGift.Count = (int)Helper.ReadNumber(br);
                    break;
                case Types.Detials:
                    MessageGift.Detials = Helper.ReadString(br);
                    break;
                case Types.UniverseName:
                    MessageGift.UniverseName = Helper.ReadString(br);
                    break;
                case Types.PlayerName:
                    MessageGift.PlayerName = Helper.ReadString(br);
                    break;
                case Types.Timestamp:
                    MessageGift.Timestamp = Helper.ReadNumber(br);
                    break;
            }
        }

        protected override void WriteCore(System.IO.BinaryWriter bw)
        {
            // Ident and the four numeric fields are written on every call. The string fields after
            // them are written only when they are non-empty. When one of those was null or empty,
            // reading leaves that property at whatever the MessageGift already held.
            Helper.WriteString(bw, Types.Id, MessageGift.Ident);
            Helper.WriteNumber(bw, Types.MessageType, (int)(MessageGift.MessageType));
            Helper.WriteNumber(bw, Types.ResourceType, (int)(MessageGift.ResourceType));
            Helper.WriteNumber(bw, Types.Count, MessageGift.Count);
            Helper.WriteNumber(bw, Types.Timestamp, MessageGift.Timestamp);
            if (!string.IsNullOrEmpty(MessageGift.Title)) Helper.WriteString(bw, Types.Title, MessageGift.Title);
            if (!string.IsNullOrEmpty(MessageGift.Message)) Helper.WriteString(bw, Types.Message, MessageGift.Message);
            if (!string.IsNullOrEmpty(MessageGift.Detials)) Helper.WriteString(bw, Types.Detials, MessageGift.Detials);
            if (!string.IsNullOrEmpty(MessageGift.UniverseName)) Helper.WriteString(bw, Types.UniverseName, MessageGift.UniverseName);
            if (!string.IsNullOrEmpty(MessageGift.PlayerName)) Helper.WriteString(bw, Types.PlayerName, MessageGift.PlayerName);
        }

    }
}
