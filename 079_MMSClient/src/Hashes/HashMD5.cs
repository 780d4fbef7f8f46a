/*
 * Computes a file's MD5 digest once, during construction, and exposes it in Hash; a null path is
 * rejected before the file is read.
 */
using CommunityToolkit.Diagnostics;
using System;
using System.IO;
using System.Security.Cryptography;

namespace MMS.Client.Hashes
{
  public class HashMD5
  {
    public HashMD5(string filePath)
    {
      Guard.IsNotNull(filePath, nameof(filePath));

      FilePath = filePath;
      CalculateMD5();
    }

    public string FilePath { get; }

    public string Hash { get; private set; }

    private void CalculateMD5()
    {
      using (var md5 = MD5.Create())
      {
        using (var stream = File.OpenRead(FilePath))
        {
          var hash = md5.ComputeHash(stream);
          // BitConverter gives uppercase hex pairs joined by hyphens, for example "0A-FF-...".
          Hash = BitConverter.ToString(hash);
        }
      }
    }
  }
}
