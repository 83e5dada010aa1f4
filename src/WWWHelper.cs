/*
 * Holds the shared base address for background downloads and promo-code checks.
 */
using UnityEngine;

public class WWWHelper {

    public static string GameURL = "http://games.example/MyValerka3D/";

}
