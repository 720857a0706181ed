/*
 * Holds the effect, rising-text and booster-label references that Scene.Build fills.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    public Transform RisingPointGemEarned, RisingPointTextMultiplier;
    public GameObject Effect_FireworksGreen;
    public GameObject txtBlowingBoosterCount, txtCleanColorsBoosterCount, txtSmashBlocksBoosterCount;
}
