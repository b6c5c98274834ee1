namespace GalraLio.MyGym.Logic.Configs
{
    /// <summary>
    /// Configuration with the feature we wish to group, we need a.
    /// feature config per possible feature that implements a/b test customization
    /// </summary>
    
    public abstract class FeatureConfig
    {
        
    }   
}
