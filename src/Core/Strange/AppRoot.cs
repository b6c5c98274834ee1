/*
 * Builds the app context in Awake and starts it in Start, relying on Unity running Awake first so
 * context is set before Start uses it.
 */
using JetBrains.Annotations;
using strange.extensions.context.api;

//DOCS
//https://github.com/strangeioc/strangeioc

namespace GalraLio.MyGym.Core.Strange
{
	public class AppRoot : CoroutinerContextView
    {
        /// <summary>
        /// Becomes true once Awake has built the context; nothing here resets it.
        /// </summary>
        public static bool Inited;
        
        //for inspector
        public AppRoot() {}		
	
		[UsedImplicitly]
        public void Awake()
        {
            context = new AppContext(this);
            Inited = true;
        }
		
		[UsedImplicitly]
	    void OnApplicationPause(bool pause)
	    {
	    }
		
		[UsedImplicitly]
        public void Start()
        {
            context.Start();
        }
    }
}
