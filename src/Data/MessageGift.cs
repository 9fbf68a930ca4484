/*
 * Serializable gift or message record. Equality and hashing use only Ident, so two copies with the
 * same Ident count as the same item in lists and sets.
 */
using System;

namespace XiuZhen.Data
{
	[Serializable]
	public class MessageGift
	{
		[Savable]
		public string Ident;
		[Savable]
		public MessageType MessageType;
		[Savable]
		public string Title;
		[Savable]
		public ResourceType ResourceType;
		[Savable]
		public long Count;
		[Savable]
		public string Message;
		[Savable]
		public string Detials;
		[Savable]
		public string PlayerName;
		[Savable]
		public string UniverseName;
		[Savable]
		public long Timestamp;
		[Savable]
		public string UserName;

		public MessageGift()
		{
			// The parameterless constructor gives each new gift a fresh GUID as a distinct Ident.
			Ident = Guid.NewGuid().ToString();
		}

		public MessageGift(string id)
		{
			Ident = id;
		}

		public override bool Equals(object obj)
		{
			var item = (MessageGift)obj;
			return item.Ident.Equals(Ident);
		}

		public override int GetHashCode()
		{
			return Ident.GetHashCode();
		}
	}
}
