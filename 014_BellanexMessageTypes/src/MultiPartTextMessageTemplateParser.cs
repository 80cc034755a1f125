/*
 * Deserializes a multi-part text message template once to read its Version, then again as the
 * version 1 type.
 */
using System;
using Newtonsoft.Json;

namespace Bellanex.MessageTypes
{
	public class MultiPartTextMessageTemplateParser
	{
		internal MultiPartTextMessageTemplateParser()
		{
		}

		public IMultiPartTextMessageTemplate Parse(string json)
		{
			var messageCase = JsonConvert.DeserializeObject<MultiPartTextMessageTemplate>(json);
			if (messageCase.Version == 1)
			{
				return JsonConvert.DeserializeObject<MultiPartTextMessageTemplate_V1>(json);
			}
			// Any other Version gives null.
			return null;
		}
	}
}
