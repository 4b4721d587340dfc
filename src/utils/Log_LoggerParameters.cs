/*
 * Describes which log channels are suppressed, serialized as a "suppress" array of objects that
 * each carry a "channel" name.
 */
namespace ni
{
	using System.Collections.Generic;
	using ni.serialization;

	public class LoggerChannel : ISerializable
	{
		public string channel;

		public LoggerChannel(string channel)
		{
			this.channel = channel;
		}

		public void serialize(JsonSerializer serializer)
		{
			serializer.add("channel", channel);
		}

		public void unSerialize(JsonSerializer serializer)
		{
			channel = serializer.getString("channel", string.Empty);
		}
	}

	public class LoggerParameters : ISerializable
	{
		public List<LoggerChannel> mySuppressedChannels = new List<LoggerChannel>();

		public LoggerParameters()
		{
		}

		/// <summary>
		/// The "suppress" array is written even when no channel is suppressed.
		/// </summary>
		public void serialize(JsonSerializer serializer)
		{
			JsonSerializer.Array array = serializer.addArray("suppress", null);
			foreach (var channel in mySuppressedChannels)
			{
				channel.serialize(array.addItem());
			}
		}

		/// <summary>
		/// Entries are appended to the existing list, so unserializing twice into the same instance
		/// accumulates channels. An item without a "channel" key becomes an empty name.
		/// </summary>
		public void unSerialize(JsonSerializer serializer)
		{
			JsonSerializer.Array array = serializer.getArray("suppress");
			for (int i = 0; i < array.size(); i++)
			{
				JsonSerializer arrayItem = array.getItem(i);
				mySuppressedChannels.Add(new LoggerChannel(arrayItem.getString("channel", string.Empty)));
			}
		}
	}
}
