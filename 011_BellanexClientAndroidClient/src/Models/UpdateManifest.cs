/*
 * Describes an available update: version name, numeric version code and release notes.
 */
using System.Collections.Generic;

namespace Bellanex.Client.AndroidClient.Models
{
	public class UpdateManifest
	{
		public string LatestVersion { get; set; }
		
		public int LatestVersionCode { get; set; }
		
		public IList<string> ReleaseNotes { get; set; }
	}
}
