/*
 * Holds a fixed device id and country code as constants.
 */
using UnityEngine;

public class Test
{
    public const string DEVICE_ID = "123456789";
    public const string COUNTRY = "JP";
}
