/*
 * Answers whether a window is under an A/B test and which variant key it uses, by searching the
 * window configs copied from the data tables.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Configs
{
    public class FeaturesTester : IAbTester
    {
        [Inject]
        public DataTables DataTables { get; set; }

        private List<FeatureConfig> features;
        
        [PostConstruct]
        public void Init()
        {
            // The list is copied once here, so Init must run before the query methods, and later
            // changes to the tables are not seen.
            features = DataTables.Features.ToList();
        }
        
        public bool IsWindowTesting(WindowType id)
        {
            return features.OfType<WindowFeatureConfig>().Any(config => config.Window == id);
        }
        
        public string GetWindowKey(WindowType id)
        {
            // With several configs for one window, the first one listed wins.
            var featureConfig = features.OfType<WindowFeatureConfig>().FirstOrDefault(feature => feature.Window == id);
            if (featureConfig == null)
            {
                Debug.LogError($"Trying to fetch key for window {id} which is not under A/B test now, returning default");
                return "default";
            }

            return featureConfig.Key;
        }
    }
}
