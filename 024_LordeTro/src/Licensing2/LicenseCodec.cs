/*
 * Checks and produces signed license codes. To check a code, it is Base64-decoded and split into
 * content and a trailing signature; the signature size comes from a length read out of the key
 * blob. The signature is then decrypted with KeyDerivation and compared with a digest of the
 * content. Digests come from ComputeHash, which uses SHA1 for type 32772 and CmacHasher for any
 * other type, and ComputeShortDigest cuts them to seven bytes when the blob length is 128 or less.
 * ComputeKeyMaterial builds the same digest and encrypts it instead, and the remaining helpers
 * make random bytes and Base64 or hex forms of joined digests.
 */
namespace Licensing2
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Provides hashing and license code verification functions.
    /// </summary>
    internal class LicenseCodec
    {
        internal static byte[] ComputeHash(string text, uint hashAlgoType)
        {
            // Null or empty text yields null rather than a hash; any other text is hashed as its
            // UTF-8 bytes.
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            byte[] textData = Encoding.UTF8.GetBytes(text);
            return ComputeHash(textData, hashAlgoType);
        }

        internal static byte[] ComputeHash(byte[] data, uint hashAlgoType)
        {
            // Wraps the single array as a one-element list so both overloads share the block-list
            // path.
            byte[][] num = { data };
            return ComputeHash(num, hashAlgoType);
        }

        /// <summary>
        /// Computes hash value from byte data using specified hashing algorithm type.
        /// </summary>
        /// <returns>byte[] result</returns>
        /// <param name='data'>
        /// data to be computed with
        /// </param>
        /// <param name='hashAlgoType'>
        /// Specifies which hashing algorithm to be used
        /// </param>
        internal static byte[] ComputeHash(byte[][] data, uint hashAlgoType)
        {
            byte[] hashValue = null;
            // Type 32772 selects SHA1; every other value, including the 32771 used elsewhere in
            // this class, falls through to CmacHasher with a fixed 16-byte result.
            if (hashAlgoType == 32772u)
            {
                HashAlgorithm hashAlgo = SHA1.Create();
                foreach (byte[] buf in data)
                {
                    // Each array is fed in order, so the result is the hash of all arrays joined
                    // end to end.
                    hashAlgo.TransformBlock(buf, 0, buf.Length, buf, 0);
                }

                // Finishing needs a final block call; a zero-length slice of data[0] adds nothing
                // but requires data to hold at least one array.
                hashAlgo.TransformFinalBlock(data[0], 0, 0);
                hashValue = hashAlgo.Hash;
            }
            else
            {
                CmacHasher hashAlgo = new CmacHasher();
                hashValue = new byte[16];
                foreach (byte[] buf in data)
                {
                    hashAlgo.BlockUpdate(buf, 0, buf.Length);
                }

                hashAlgo.DoFinal(hashValue, 0);
            }

            return hashValue;
        }

        internal static bool VerifyLicense(License2 license, byte[] licSignValue)
        {
            // Despite its name this holds the bit length from the key blob header, which decides
            // both the decoding path and the signature size below.
            int hashAlgoType = GetLengthFromHeader(licSignValue);
            byte[] fileContentBlock = null;
            try
            {
                if (hashAlgoType == 64)
                {
                    fileContentBlock = BytesUtil.Base64DecodingNotURLSafe(license.CryptoMagicCode);
                }
                else
                {
                    // Codes ending in a URL-encoded '=' get a padding check: for the upper-case
                    // form, the character just before it must have a Base64Chars index divisible
                    // by 16, otherwise FormatException.
                    if (license.CryptoMagicCode.EndsWith("%3D"))
                    {
                        char lastByteCode = license.CryptoMagicCode[license.CryptoMagicCode.Length - 3];
                        int posOfLastByte = BytesUtil.Base64Chars.IndexOf(lastByteCode);

                        if ((posOfLastByte % 16) != 0)
                        {
                            throw new FormatException();
                        }
                    }
                    else if (license.CryptoMagicCode.EndsWith("%3d"))
                    {
                        // The lower-case form instead checks the character two from the end for an
                        // index divisible by 4.
                        char lastByteCode = license.CryptoMagicCode[license.CryptoMagicCode.Length - 2];
                        int posOfLastByte = BytesUtil.Base64Chars.IndexOf(lastByteCode);

                        if ((posOfLastByte % 4) != 0)
                        {
                            throw new FormatException();
                        }
                    }

                    fileContentBlock = Convert.FromBase64String(license.CryptoMagicCode);
                }
            }
            catch (FormatException ex)
            {
                // Any decoding FormatException surfaces as a general Exception carrying the
                // format-error message, with the original as inner exception.
                throw new Exception("授权码格式错误.", ex);
            }

            // The last hashAlgoType/8 bytes are the signature and the rest is content; for a
            // length of 128 and a 48-byte block that gives 32 content bytes and 16 signature
            // bytes.
            int fileCRCSize = fileContentBlock.Length - (hashAlgoType / 8);
            byte[] result = new byte[fileCRCSize];
            Buffer.BlockCopy(fileContentBlock, 0, result, 0, fileCRCSize);
            byte[] signatureValue = new byte[fileContentBlock.Length - fileCRCSize];
            Buffer.BlockCopy(fileContentBlock, fileCRCSize, signatureValue, 0, signatureValue.Length);

            bool isVerifySuccess = VerifyLicense(result, signatureValue, licSignValue);
            if (isVerifySuccess)
            {
                // Only verified content is handed to the license; a mismatch throws, so this
                // method never returns false.
                license.SetCryptoData(result);
            }
            else
            {
                throw new Exception("验证公钥签名失败!");
            }

            return isVerifySuccess;
        }

        /// <summary>
        /// 对文件数据块的签名值进行验证<br />
        /// 签名值经还原后与文件内容的散列值进行比较.
        /// </summary>
        /// <param name="fileContentBlock">文件数据块</param>
        /// <param name="signatureValue">文件数据块签名值</param>
        /// <param name="licSignValue">验证签名所使用的密钥数据</param>
        /// <returns>true 签名验证成功; false 签名验证失败</returns>
        internal static bool VerifyLicense(byte[] fileContentBlock, byte[] signatureValue, byte[] licSignValue)
        {
            // The stored signature is turned back into a digest with the key blob, then compared
            // with a digest recomputed from the content.
            byte[] signatureData = KeyDerivation.Decrypt(signatureValue, licSignValue);
            byte[] contentDigest = null;
            // Blobs with a length of 128 or less use the 7-byte short digest; larger ones use the
            // full 16-byte hash.
            if (GetLengthFromHeader(licSignValue) <= 128)
            {
                contentDigest = ComputeShortDigest(fileContentBlock);
            }
            else
            {
                contentDigest = ComputeHash(fileContentBlock, 32771u);
            }

            // Leading zero bytes are replaced by their position plus one until the first nonzero
            // byte, e.g. 00 00 5A becomes 01 02 5A; ComputeKeyMaterial applies the same rule, so
            // both sides agree.
            for (int i = 0; i < contentDigest.Length; i++)
            {
                if (contentDigest[i] != 0)
                {
                    break;
                }

                contentDigest[i] = (byte)(i + 1);
            }

            // Only the first contentDigest.Length bytes of the decrypted data take part in the
            // comparison.
            bool result = BytesUtil.CompareBytes(signatureData, 0, contentDigest, 0, contentDigest.Length);
            return result;
        }

        internal static byte[] CreateRandomBytes(int len)
        {
            byte[] randData = new byte[len];
            RNGCryptoServiceProvider RNG = new RNGCryptoServiceProvider();
            // GetNonZeroBytes keeps every byte in the range 1 to 255.
            RNG.GetNonZeroBytes(randData);
            return randData;
        }

        internal static int GetLengthFromHeader(byte[] publicKeyBlob)
        {
            // Reads the 16-bit value at byte offset 1 in the platform's byte order and doubles it;
            // a stored 64 gives 128.
            return BitConverter.ToInt16(publicKeyBlob, 1) * 2;
        }

        internal static string ConcatToBase64(byte[] systemConfigXmlDigest, byte[] cryptoXmlDigest)
        {
            // The first digest comes before the second in the joined buffer.
            byte[] result = new byte[systemConfigXmlDigest.Length + cryptoXmlDigest.Length];
            systemConfigXmlDigest.CopyTo(result, 0);
            cryptoXmlDigest.CopyTo(result, systemConfigXmlDigest.Length);
            return Convert.ToBase64String(result);
        }

        internal static string ConcatToBase64Grouped(byte[] systemConfigXmlDigest, byte[] cryptoXmlDigest, int offset, bool removeBlank)
        {
            byte[] data = new byte[systemConfigXmlDigest.Length + cryptoXmlDigest.Length];
            systemConfigXmlDigest.CopyTo(data, 0);
            cryptoXmlDigest.CopyTo(data, systemConfigXmlDigest.Length);
            // The joined bytes become a hex string, which BytesUtil.SubStr then reshapes using
            // "00", offset and removeBlank.
            string result = BytesUtil.ToHexStr(data);
            result = BytesUtil.SubStr(result, "00", offset, removeBlank);
            return result;
        }

        /// <summary>
        /// 取散列值中每隔一个字节的数据, 生成7字节的短摘要.
        /// </summary>
        /// <param name="data">要计算的数据</param>
        /// <returns>短摘要</returns>
        private static byte[] ComputeShortDigest(byte[] data)
        {
            byte[] hashValue = ComputeHash(data, 32771u);
            byte[] result = new byte[7];
            int index = 0;
            // Only even indexes below Length-2 are taken: for the 16-byte hash that is 0, 2, ...,
            // 12, exactly seven bytes.
            for (int i = 0; i < hashValue.Length - 2; i += 2)
            {
                result[index] = hashValue[i];
                index++;
            }

            return result;
        }

        internal static byte[] ComputeKeyMaterial(byte[] licSignValue, byte[] data)
        {
            byte[] pkResult = null;
            // Mirrors the digest steps of the byte-level VerifyLicense, but then encrypts the
            // digest with the key blob instead of decrypting a signature.
            if (GetLengthFromHeader(licSignValue) <= 128)
            {
                pkResult = ComputeShortDigest(data);
            }
            else
            {
                pkResult = ComputeHash(data, 32771u);
            }

            for (int i = 0; i < pkResult.Length; i++)
            {
                if (pkResult[i] != 0)
                {
                    break;
                }

                pkResult[i] = (byte)(i + 1);
            }

            byte[] keyMaterial = KeyDerivation.Encrypt(pkResult, licSignValue);
            return keyMaterial;
        }

        internal static byte[] ParseCodeBytes(byte[] licSignValue)
        {
            // Base32Codec.Open is given the key blob, and its GetBytes result is returned
            // unchanged.
            Base32Codec codec = Base32Codec.Open(licSignValue);
            return codec.GetBytes();
        }
    }
}
