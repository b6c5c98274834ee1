using UnityEngine;

namespace MyGym.Host.Scenes
{
    /// <summary>The scenes of the build and the prefabs the game loads from Resources.</summary>
    public static class GameScenes
    {
        public static void Register()
        {
            Engine.RegisterScene(LoaderScene.Name, LoaderScene.Build);
            Engine.RegisterScene(City1Scene.Name, City1Scene.Build);
            Prefabs.Register();
        }
    }
}
