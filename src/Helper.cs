/*
 * Builds a string with each symbol repeated by its matching frequency, then returns its characters
 * in random order.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Helper : MonoBehaviour
{
    public static string GetRandomString(string[] symbols, int[] freqs)
    {
        string symStr = string.Empty;
        // freqs needs at least as many entries as symbols. For example, {a, b} with {2, 1} gives a
        // shuffle of aab.
        for (int i = 0; i < symbols.Length; i++)
        {
            for (int j = 0; j < freqs[i]; j++)
            {
                symStr += symbols[i];
            }
        }
        System.Random random = new System.Random();
        return new string(symStr.OrderBy((char r) => random.Next()).ToArray());
    }
}
