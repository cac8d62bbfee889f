/*
 * Declares an empty work stand whose constructor does nothing.
 */
using UnityEngine;
using DG.Tweening;
using WIUtils;
using UnityEngine.UI;

public class SinkStand : WorkStand
{
    public SinkStand()
    {
    }
}
