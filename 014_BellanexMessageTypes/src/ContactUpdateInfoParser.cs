/*
 * Reads a JSON contact update, choosing the versioned type from its Version field; null input,
 * parse errors and unknown versions all give null.
 */
using Newtonsoft.Json;
using System;

namespace Bellanex.MessageTypes
{
	public class ContactUpdateInfoParser
	{
		internal ContactUpdateInfoParser()
		{
		}

		public IContactUpdateInfo Parse(string json)
		{

			if (json != null)
			{
				try
				{
					ContactUpdateInfo updateInfoCase = JsonConvert.DeserializeObject<ContactUpdateInfo>(json);
					if (updateInfoCase.Version == 1)
					{
						return JsonConvert.DeserializeObject<ContactUpdateInfo_V1>(json);
					};
				}
				catch
				{

				}
			};
			return null;
		}
	}
}
