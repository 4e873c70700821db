/*
 * Rewrites pKey in place and returns that same array, XORing each byte with key1[1], the previous
 * input byte plus 3, and a generator byte seeded from key1[0] and key1[2]; key1 needs three bytes.
 */
using System;

internal static class Scrambler
{
   public static byte[] Scramble(byte[] key1, byte[] pKey)
      {
         byte key1HiByte = key1[1];
         int pKeyLength = pKey.Length;
         // For a 5-byte pKey and key1[1] of 0, this is 16 ^ 7 = 23.
         byte key2HiByte = (byte)((pKeyLength + 11) ^ (key1HiByte + 7));

         uint seed = (uint)(key1[0] + 256 * key1[2] + (key2HiByte << 3));
         UInt16 rand16 = 0;

         for (int i = 0; i < pKeyLength; ++i)
         {
            if ((i & 1) == 0)
            {
               // Each step yields 16 bits, used as the low byte and then the high byte for two
               // positions.
               seed = seed * 214013 + 2531011;
               rand16 = (UInt16)(seed >> 16);
            }
            byte rand8 = (byte)rand16;
            rand16 >>= 8;
            byte xxxOrProtM = pKey[i];
            pKey[i] = (byte)(xxxOrProtM ^ key1HiByte ^ ((key2HiByte + 3)) ^ rand8);
            key2HiByte = xxxOrProtM;
         }

         return pKey;
      }
}
