/*
 * Serializable pairing of a particle transform with its button.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FXQ_ParticleType
{
    public Transform m_Particles;
    public Button m_Buttons;
}
