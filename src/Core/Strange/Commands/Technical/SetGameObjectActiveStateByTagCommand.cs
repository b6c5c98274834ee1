/*
 * Sets the active state of every object with the requested tag across all loaded scenes. For each
 * valid, loaded scene it checks each root object's own tag. It then applies the same state to the
 * tagged descendants that FindDeepChildsWithTag returns, whether or not the root matched.
 */
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GalraLio.MyGym.Core.Strange.Commands.Technical {
	public class SetGameObjectActiveStateByTagCommand: Command {
		[Inject]
		public SetGameObjectActiveStateByTagRequest Request { get; set; }
		
		public override void Execute() {
			var scenesCount = SceneManager.sceneCount;
			for (var i = 0; i < scenesCount; i++) {
				var sceneIndex = SceneManager.GetSceneAt(i);
				if (sceneIndex.IsValid() && sceneIndex.isLoaded) {
					var rootObjects = sceneIndex.GetRootGameObjects();
					foreach (var rootObject in rootObjects) {
						if (rootObject.transform.CompareTag(Request.Tag)) {
							rootObject.SetActive(Request.ActivationState);
						}
						var childs = rootObject.transform.FindDeepChildsWithTag(Request.Tag);
						foreach (var child in childs) {
							child.SetActive(Request.ActivationState);
						}
					}
				}
			}
		}
	}
}
