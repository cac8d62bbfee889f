/*
 * Settings asset of a blob product (rice and the like).
 */
using UnityEngine;

public class BlobProductSettings : ScriptableObject
{
}
