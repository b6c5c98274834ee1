/*
 * Opens a support e-mail through a mailto link built from the injected request. The profile Id and
 * app version are added to the subject only when the request asks for them. Nothing opens if no
 * support address is configured.
 */
using Strange;
using strange.extensions.command.impl;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core.Saves;
using WWW = UnityEngine.WWW;

namespace GalraLio.MyGym.Strange.Commands.Technical {
	public class ContactSupportCommand: Command {
		[Inject]
		public SupportRequest SupportRequest { get; set; }
		
		[Inject]
		public AppSettings AppSettings { get; set; }
		
		[Inject]
		public LocallySavedData LocallySavedData { get; set; }
		
		public override void Execute() {
			var email = AppSettings.Data.SupportEmail;
			var subject = SupportRequest.Topic;
			
			if (SupportRequest.IncludeProfileId) {
				subject += $"; Profile ID: {LocallySavedData.ProfileId}";
			}
			
			if (SupportRequest.IncludeApplicationVersion) {
				subject += $"; v.{UnityEngine.Application.version}";
			}
			
			if (!string.IsNullOrEmpty(email)) {
				UnityEngine.Application.OpenURL($"mailto:{email}?subject={MyEscapeURL(subject)}&body={MyEscapeURL(SupportRequest.Message)}");
			}
		}
		
		string MyEscapeURL (string url) {
			// EscapeURL returns spaces as '+', and a real plus sign is already escaped as %2B.
			// Replacing '+' therefore turns only the spaces into %20, which mailto links read as
			// spaces.
			return WWW.EscapeURL(url).Replace("+", "%20");
		}
	}
}
