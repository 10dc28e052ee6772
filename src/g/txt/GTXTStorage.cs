using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using Shared.utils;

namespace g.txt
{
    public abstract class GTXTStorage
    {
        public abstract void TxtComplete(List<TxtRow> dataList);

        /// <summary>
        /// base load method
        /// </summary>
        /// <param name="path">path for file to load</param>
        /// <param name="storage">storage that receives the parsed rows</param>
        /// <param name="gtxt">template sheet class</param>
        /// <param name="executer">data adapter</param>
        internal static void ReadTXT(String path, GTXTStorage storage, TxtRow gtxt, ReadRowExecuter executer)
        {
            FileStream fs = File.OpenRead(path);
            Byte[] fileData = new Byte[fs.Length];
            fs.Read(fileData, 0, (int)fs.Length);
            fs.Close();

            ReadTXT(fileData, storage, gtxt, executer);
        }

        internal static void ReadTXT(byte[] fileData, GTXTStorage storage, TxtRow gtxt, ReadRowExecuter executer)
        {
            // The first two bytes are keys, cast through sbyte, so a key byte of 0xFF becomes -1
            // and the XOR flips all 32 bits.
            int headKey = (sbyte)fileData[0];
            int tailKey = (sbyte)fileData[1];
            byte[] dst = new byte[fileData.Length - 2];
            Array.Copy(fileData, 2, dst, 0, dst.Length);
            // The first and last four bytes of the payload are read big-endian, XORed with a key
            // each, and written back big-endian before decompression.
            Array.Reverse(dst, 0, 4);
            Array.Reverse(dst, dst.Length - 4, 4);
            int head = BitConverter.ToInt32(dst, 0);
            int tail = BitConverter.ToInt32(dst, dst.Length - 4);
            head ^= headKey;
            tail ^= tailKey;
            dst[0] = (byte)(head >> 0x18);
            dst[1] = (byte)(head >> 0x10);
            dst[2] = (byte)(head >> 8);
            dst[3] = (byte)(head >> 0);
            dst[dst.Length - 4] = (byte)(tail >> 0x18);
            dst[dst.Length - 3] = (byte)(tail >> 0x10);
            dst[dst.Length - 2] = (byte)(tail >> 8);
            dst[dst.Length - 1] = (byte)(tail >> 0);
            dst = GZipCompressor.Decompress(dst);
            string fullText = System.Text.Encoding.UTF8.GetString(dst);

            List<TxtRow> dataList = new List<TxtRow>();
            // Only '\n' splits lines, so a '\r' from CRLF endings stays at the end of the last
            // field.
            String[] lines = fullText.Split("\n".ToCharArray());
            String[] fieldsName = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string l = lines[i];
                // A trailing empty line ends the reading; an empty line elsewhere is skipped below.
                if (l.Equals(String.Empty) && i == lines.Length - 1) break;

                String[] datum = l.Split("\t".ToCharArray());
                // Line 0 is the header and yields no row; a line with fewer fields than the header,
                // such as an empty line or one without a tab, yields none either.
                if (i == 0)
                {
                    fieldsName = datum;
                }
                else if (datum.Length >= fieldsName.Length)
                {
                    // Each row is a memberwise clone of the template, so one template object is
                    // never shared between rows.
                    TxtRow row = (TxtRow)gtxt.Clone();
                    executer(row, fieldsName, datum);
                    dataList.Add(row);
                }
            }

            storage.TxtComplete(dataList);
        }
    }
}
