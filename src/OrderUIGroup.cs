/*
 * Holds inspector references to an order display's scoop images and cone image.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderUIGroup : MonoBehaviour
{
    public Image[] Scoops;
    public Image Cone;
}
