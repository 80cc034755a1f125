/*
 * Deserializes a multi-part text message twice: once to read its Version, then as the matching
 * versioned type.
 */
using System;
using Newtonsoft.Json;

namespace Bellanex.MessageTypes
{
	public class MultiPartTextMessageParser
	{
		internal MultiPartTextMessageParser()
		{
		}

		public IMultiPartTextMessage Parse(string json)
		{
			var messageCase = JsonConvert.DeserializeObject<MultiPartTextMessage>(json);
			if (messageCase.Version == 1)
			{
				return JsonConvert.DeserializeObject<MultiPartTextMessage_V1>(json);
			}
			// Versions other than 1 yield null.
			return null;
		}
	}
}
