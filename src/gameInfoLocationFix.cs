/*
 * Places info labels near the bottom of the screen: the two version tips sit 20 units in from the
 * left edge, and every other object using this script sits 20 units in from the right.
 */
using UnityEngine;


public class gameInfoLocationFix : MonoBehaviour
{
    void Start()
    {
        if (gameObject.name == "tip_version_01" || gameObject.name == "tip_version_02")
        {
            gameObject.transform.localPosition = new Vector3(GameManager.instance.screenDimensionInUnits.x / (-2f) + 20f, -825f, -110f);
        }
        else
        {
            gameObject.transform.localPosition = new Vector3(GameManager.instance.screenDimensionInUnits.x / (2f) - 20f, -825f, -110f);
        }
    }
}
