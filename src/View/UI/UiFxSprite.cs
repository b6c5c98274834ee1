/*
 * Enumerates UI effect sprite kinds, with implicit values from Coins = 0 to Custom = 4.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    public enum UiFxSprite
    {
        Coins,
        Bucks,
        Exps,
        Platinum,
        Custom
    }
}
