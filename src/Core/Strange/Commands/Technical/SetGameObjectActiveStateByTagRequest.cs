/*
 * Injected parameters for the tag command: the tag to match and the active state to apply to it.
 */
namespace GalraLio.MyGym.Core.Strange.Commands.Technical {
	public class SetGameObjectActiveStateByTagRequest {
		public bool ActivationState { get; set; }
		
		public string Tag { get; set; }
	}
}
