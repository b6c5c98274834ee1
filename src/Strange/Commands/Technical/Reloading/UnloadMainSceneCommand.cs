/*
 * Tears down the main scene during a reload. It switches the game to the Reloading state, drops
 * the resource cache and cancels all LeanTween tweens. It then unloads the scene named in app
 * settings, holding the chain until the unload finishes.
 */
using System.Runtime.CompilerServices;
using strange.extensions.command.impl;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GalraLio.MyGym.Strange.Commands.Technical.Reloading {
	/// <summary>
	/// Sets all root-level game objects of the main scene inactive and unloads the main scene.
	/// </summary>
	public class UnloadMainSceneCommand: Command {
		[Inject]
		public SwitchGameState SwitchGameState { get; set; }
		
		[Inject]
		public AppSettings AppSettings { get; set; }
		
		[Inject]
		public IResourcesProvider ResourcesProvider { get; set; }

		public override async void Execute() {
			SwitchGameState.Dispatch(GameState.Reloading);
			
			Retain();

			ResourcesProvider.DropCache();
			DisableMainSceneRootObjects();
			// Cancelling tweens here stops them from driving objects that are about to go away
			// with the scene.
			LeanTween.cancelAll();
			
			await SceneManager.UnloadSceneAsync(AppSettings.Data.MainSceneName);

			Release();
		}
		
		void DisableMainSceneRootObjects() {
			var sceneIndex = SceneManager.GetSceneByName(AppSettings.Data.MainSceneName);
			// If the scene is not loaded, nothing is deactivated, and the method returns without
			// error.
			if (sceneIndex.IsValid() && sceneIndex.isLoaded) {
				var rootObjects = sceneIndex.GetRootGameObjects();
				if (rootObjects != null) {
					foreach (var gameObject in rootObjects) {
						gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
