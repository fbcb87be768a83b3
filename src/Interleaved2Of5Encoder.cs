/*
 * Provides helpers for Interleaved 2 of 5: a weighted mod-10 check digit and even-length padding.
 * EncodeT is a plain holder for data, bit buffer, positions and mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Barcodes
{
  class EncodeT
  {
    internal string Data;
    internal int DataIndex;
    internal byte[] BitField;
    internal int BitIndex;
    internal Gs1DataBarAlgorithmMode Mode;
  }

  internal class Interleaved2Of5Encoder
  {
    public static char GenerateCheckDigit(string code)
    {
      int weight = 3;
      int sum = 0;
      for (int i = code.Length - 1; i >= 0; i--)
      {
        int digit = code[i] - '0';
        sum += weight * digit;
        // XOR with 2 alternates weights 3 and 1 from the rightmost digit. For "12": 2*3+1*1=7,
        // giving check '3'.
        weight ^= 0x2;
      }
      return (char)((10 - (sum % 10)) % 10 + '0');
    }

    public static String VerifyI25Code(String codeText)
    {
      if (codeText.Length % 2 != 0)
      {
        // Odd-length input gets a leading zero, e.g. "123" becomes "0123".
        return "0" + codeText;
      }
      return codeText;
    }
  }
}
