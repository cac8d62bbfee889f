/*
 * Declares an empty work stand whose constructor does nothing.
 */
using UnityEngine;
using CS.UI.Sliders;
using DG.Tweening;
using WIUtils;
using Vibt;
using UnityEngine.UI;

public class SinkStand : WorkStand
{
    public SinkStand()
    {
    }
}
