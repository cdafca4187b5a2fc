/*
 * Scrolls the main and detail textures of this renderer's material at separate speeds, each half
 * its flow value, so a flow of 1 moves the offset 0.5 units per second.
 */
using UnityEngine;

public class WaterAnimation : MonoBehaviour
{
    public float flowMainLayerX, flowMainLayerY, flowSecondLayerX, flowSecondLayerY;
    float offsetMainX, offsetMainY;
    float offsetSecondX, offsetSecondY;

    private void Update()
    {
        offsetMainX += (flowMainLayerX / 2) * Time.deltaTime;
        offsetMainY += (flowMainLayerY / 2) * Time.deltaTime;
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(offsetMainX, offsetMainY));

        offsetSecondX += (flowSecondLayerX / 2) * Time.deltaTime;
        offsetSecondY += (flowSecondLayerY / 2) * Time.deltaTime;
        GetComponent<Renderer>().material.SetTextureOffset("_DetailAlbedoMap", new Vector2(offsetSecondX, offsetSecondY));
    }
}
