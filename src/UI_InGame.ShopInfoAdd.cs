/*
 * Plain data holder: a customer spawn interval and a customer id list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopInfoAdd
{
    public float ctmSpawnInterval;
    public List<int> customerIds;
}
