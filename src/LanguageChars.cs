/*
 * Builds a string from lists of Unicode code points and writes it to Assets/1.txt under the
 * working directory, replacing the file's earlier contents. Each language method appends single
 * points through onlyOne and inclusive ranges through fromTO, or uses inline loops, and writes
 * once at the end. Start runs only German, so a play session writes one character.
 */
using System;
using System.IO;
using UnityEngine;

public class LanguageChars : MonoBehaviour
{
    void Start()
    {
        German();
    }

    /// <summary>
    /// German writes only the single code point 0x00a0, which overwrites whatever an earlier run
    /// left in the file.
    /// </summary>
    void German()
    {
        string mergeString = string.Empty;
        mergeString += onlyOne(0x00a0);
        
        File.WriteAllText(Environment.CurrentDirectory + "/Assets/1.txt", mergeString);
    }

    /// <summary>
    /// Characters appear in the file in the order of these calls, not in code point order.
    /// </summary>
    void Vietnamese()
    {
        string mergeString = string.Empty;

        // Ranges include both ends, so fromTO(0x00a1, 0x00ae) appends 14 characters.
        mergeString += fromTO(0x00a1, 0x00ae);

        mergeString += fromTO(0X00b0, 0X00b4);

        mergeString += onlyOne(0X00b6);

        mergeString += fromTO(0X00b8, 0X00ff);

        mergeString += fromTO(0X0106, 0X0107);

        mergeString += fromTO(0X010c, 0X010d);

        mergeString += fromTO(0X0110, 0X0111);

        mergeString += fromTO(0X011e, 0X011f);

        mergeString += fromTO(0X0130, 0X0131);

        mergeString += fromTO(0X0141, 0X0142);
        
        mergeString += fromTO(0X0152, 0X0153);
        
        mergeString += fromTO(0X015e, 0X0161);
        
        mergeString += onlyOne(0X0178);
        
        mergeString += fromTO(0X017d, 0X017e);

        mergeString += onlyOne(0X0192);

        mergeString += fromTO(0X02c6, 0X02c8);

        mergeString += onlyOne(0X02c9);

        mergeString += fromTO(0X02d8, 0X02dd);

        mergeString += onlyOne(0X2206);

        mergeString += onlyOne(0X2126);
    
        mergeString += onlyOne(0X03bc);
    
        mergeString += onlyOne(0X03c0);

        mergeString += fromTO(0X2013, 0X2014);

        mergeString += fromTO(0X2018, 0X201a);
        
        mergeString += fromTO(0X201c, 0X201e);
        
        mergeString += fromTO(0X2020, 0X2022);
        
        mergeString += onlyOne(0X2026);
        
        mergeString += onlyOne(0X2030);
        
        mergeString += fromTO(0X2039, 0X203a);
        
        mergeString += onlyOne(0X2044);
        
        mergeString += onlyOne(0X20a3);
        
        mergeString += onlyOne(0X2122);
        
        mergeString += onlyOne(0X2202);
        
        mergeString += onlyOne(0X220f);
        
        mergeString += fromTO(0X2211, 0X2212);
        
        mergeString += onlyOne(0X221a);
        
        mergeString += onlyOne(0X221e);
        
        mergeString += onlyOne(0X222b);
    
        mergeString += fromTO(0X255f, 0X256b);

        mergeString += fromTO(0X25ca, 0X25cb);

        mergeString += onlyOne(0X25cf);

        mergeString += onlyOne(0X25d8);

        mergeString += onlyOne(0X25d9);

        mergeString += onlyOne(0Xf001);

        mergeString += onlyOne(0Xf002);

        mergeString += onlyOne(0x20ab);

        // These code points are written in decimal; onlyOne casts them exactly as it casts the hex
        // values above.
        mergeString += onlyOne(173);
        
        mergeString += onlyOne(160);

        mergeString += onlyOne(183);

        mergeString += onlyOne(258);
        
        mergeString += onlyOne(259);

        mergeString += onlyOne(296);
    
        mergeString += onlyOne(297);
        
        mergeString += onlyOne(360);
        
        mergeString += onlyOne(361);

        mergeString += onlyOne(416);

        mergeString += onlyOne(417);

        mergeString += onlyOne(431);

        mergeString += onlyOne(432);
        
        // fromTO(7840, 7929) appends 90 characters, the largest single run in this method.
        mergeString += fromTO(7840, 7929);

        // The file is written only once, after every range has been appended.
        File.WriteAllText(Environment.CurrentDirectory + "/Assets/1.txt", mergeString);

    }

    void Thai()
    {
        string mergeString = string.Empty;
        // These loops stop before their upper bound, unlike fromTO: 0xf700 up to but not including
        // 0xf710 gives 16 characters, and a loop such as 0x2022 to below 0x2023 gives exactly one.
        for(int i=0xf700;i<0xf710; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }

        for (int i = 0x2018; i < 0x201A; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }
        
        for (int i = 0x201c; i < 0x201e; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }

        for (int i = 0x2022; i < 0x2023; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }

        for (int i = 0x2026; i < 0x2027; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }
        
        for (int i = 0x2013; i < 0x2015; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }

        for (int i = 0xf710; i < 0xf718; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }

        // 0x0e01 up to but not including 0x0e5C appends 91 characters.
        for (int i = 0x0e01; i < 0x0e5C; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }

        for (int i = 0xf718; i < 0xf71b; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }

        for (int i = 0xf881; i < 0xf883; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }

        for (int i = 0xf71d; i < 0xf71e; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }
        for (int i = 0x25CC; i < 0x25CD; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }
        for (int i = 0x2022; i < 0x2023; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }
        for (int i = 0X20AC; i < 0X20AD; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }
        for (int i = 0X2264; i < 0X2266; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }

        File.WriteAllText(Environment.CurrentDirectory + "/Assets/1.txt", mergeString);
    }

    /// <summary>
    /// Turns one code point into a one-character string through a char cast, which keeps the low 16
    /// bits; every value passed in this class fits in 16 bits.
    /// </summary>
    static string onlyOne(int x)
    {
        return ((char)x).ToString();
    }

    /// <summary>
    /// Returns the characters from x to y inclusive, in ascending order; when y is below x the loop
    /// never runs and the result is empty. For example, fromTO(0x2018, 0x201a) gives three
    /// characters.
    /// </summary>
    static string fromTO(int x, int y)
    {
        string mergeString = string.Empty;

        for (int i = x; i < y + 1; i++)
        {
            char ch = (char)i;
            mergeString += ch.ToString();
        }

        return mergeString;
    }
    
}
