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
      int k = 3;
      int sum = 0;
      for (int i = code.Length - 1; i >= 0; i--)
      {
        int j = (((int)code[i]) - ((int)'0'));
        sum += k * j;
        k ^= 0x2;
      }
      return (char)((10 - (sum % 10)) % 10 + ((int)'0'));
    }

    public static String VerifyI25Code(String codeText)
    {
      if (codeText.Length % 2 != 0)
      {
        return "0" + codeText;
      }
      return codeText;
    }
  }
}
