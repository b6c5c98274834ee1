/*
 * Serializable pair linking a tree state to the overhead icon prefab used for it.
 */
using System;
using GalraLio.MyGym.View.UI.OverheadUI;

namespace GalraLio.MyGym.Addons.Xmas.Tree
{
    [Serializable]
    public class TreeStateOverheadIcon
    {
        public XmasTreeIcon State;
        public OverheadUIIcon Prefab;
    }
}
