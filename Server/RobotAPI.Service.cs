using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// The robot's boot loader side of the protocol: the firmware files of each model read into the image
    /// that is sent, the image header the robot runs, its CRC, and the BIT test layouts.
    /// An image starts with its header: software release id (2 bytes LE), test id (1 byte), model (1 byte).
    /// </summary>
    public static partial class RobotAPI
    {
        #region Boot loader

        public const int BOOT_BLOCK_SIZE = 512;
        public const int IMAGE_HEADER_SIZE = 4;
        public const int BIT_IO_COUNT = 4;
        public const int BIT_OUTPUT_COUNT = 6;

        private static string BIT_INPUTS_LAYOUT => string.Join(" ", Enumerable.Range(0, BIT_IO_COUNT).Select(i => "input_name_" + i + ":T16 input_value_" + i + ":S4"));
        private static string BIT_OUTPUTS_LAYOUT => string.Join(" ", Enumerable.Range(0, BIT_OUTPUT_COUNT).Select(i => "output_name_" + i + ":T16 output_value_" + i + ":S4 output_error_" + i + ":U1"));

        /// <summary>
        /// The firmware file extension of each model's boot loader.
        /// </summary>
        public static string Get_firmware_extension(RobotType robot_type)
        {
            return robot_type == RobotType.RX ? ".hex" : robot_type == RobotType.RK ? ".rks" : ".mot";
        }

        /// <summary>
        /// CRC-32 (IEEE 802.3) of the image, as the boot loader computes it.
        /// </summary>
        public static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? crc >> 1 ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        /// <summary>
        /// The image of the firmware file of the model's format (.mot S-records for RS/RC, Intel .hex for
        /// RX, .rks for RK). A file of another format, a record whose checksum is wrong or a file without
        /// its end record throws FormatException.
        /// </summary>
        public static byte[] Read_firmware_image(RobotType robot_type, string path)
        {
            string extension = Get_firmware_extension(robot_type);
            if (!string.Equals(Path.GetExtension(path), extension, StringComparison.OrdinalIgnoreCase))
                throw new FormatException("A " + robot_type + " robot burns " + extension + " files.");
            string[] lines = File.ReadAllLines(path).Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
            var blocks = new SortedDictionary<long, byte[]>();
            uint rks_crc = 0;
            bool ended = robot_type == RobotType.RX ? Read_intel_hex(lines, blocks) : robot_type == RobotType.RK ? Read_rks(lines, blocks, out rks_crc) : Read_s_records(lines, blocks);
            if (!ended || blocks.Count == 0)
                throw new FormatException("The file ends before its end record.");
            long start = blocks.Keys.First(), end = blocks.Max(block => block.Key + block.Value.Length);
            byte[] image = Enumerable.Repeat((byte)0xFF, (int)(end - start)).ToArray();
            foreach (var block in blocks)
                Array.Copy(block.Value, 0, image, block.Key - start, block.Value.Length);
            if (robot_type == RobotType.RK && Crc32(image) != rks_crc)
                throw new FormatException("The image CRC differs from the file's.");
            return image;
        }

        private static byte[] Hex_bytes(string hex, int line_number)
        {
            if (hex.Length % 2 != 0 || !hex.All(Uri.IsHexDigit))
                throw new FormatException("Line " + line_number + " is not hexadecimal.");
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }

        // S<type><count><address><data><checksum>: count = address + data + checksum bytes, checksum =
        // ones' complement of the sum of count, address and data.
        private static bool Read_s_records(string[] lines, SortedDictionary<long, byte[]> blocks)
        {
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length < 4 || lines[i][0] != 'S')
                    throw new FormatException("Line " + (i + 1) + " is not an S-record.");
                char type = lines[i][1];
                byte[] record = Hex_bytes(lines[i].Substring(2), i + 1);
                if (record[0] != record.Length - 1 || (byte)~record.Take(record.Length - 1).Sum(b => b) != record[record.Length - 1])
                    throw new FormatException("Line " + (i + 1) + " has a wrong length or checksum.");
                int address_size = type == '1' || type == '9' || type == '0' ? 2 : type == '2' || type == '8' ? 3 : 4;
                long address = record.Skip(1).Take(address_size).Aggregate(0L, (value, b) => value << 8 | b);
                if (type >= '1' && type <= '3')
                    blocks[address] = record.Skip(1 + address_size).Take(record.Length - 2 - address_size).ToArray();
                else if (type >= '7' && type <= '9')
                    return true;
            }
            return false;
        }

        // :<count><address><type><data><checksum>: checksum = two's complement of the sum of the bytes.
        private static bool Read_intel_hex(string[] lines, SortedDictionary<long, byte[]> blocks)
        {
            long base_address = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i][0] != ':')
                    throw new FormatException("Line " + (i + 1) + " is not an Intel hex record.");
                byte[] record = Hex_bytes(lines[i].Substring(1), i + 1);
                if (record.Length < 5 || record[0] != record.Length - 5 || (byte)record.Sum(b => b) != 0)
                    throw new FormatException("Line " + (i + 1) + " has a wrong length or checksum.");
                byte[] data = record.Skip(4).Take(record[0]).ToArray();
                switch (record[3])
                {
                    case 0: blocks[base_address + (record[1] << 8 | record[2])] = data; break;
                    case 1: return true;
                    case 2: base_address = (data[0] << 8 | data[1]) * 16L; break;
                    case 4: base_address = (long)(data[0] << 8 | data[1]) << 16; break;
                }
            }
            return false;
        }

        // "RKS1 <release>.<test>", then "image <offset hex> <data hex>" lines, then "crc <CRC-32 of the image, hex>".
        private static bool Read_rks(string[] lines, SortedDictionary<long, byte[]> blocks, out uint crc)
        {
            crc = 0;
            if (lines.Length == 0 || !lines[0].StartsWith("RKS1 "))
                throw new FormatException("The file is not an RKS image.");
            for (int i = 1; i < lines.Length; i++)
            {
                string[] parts = lines[i].Split(' ');
                if (parts[0] == "crc" && parts.Length == 2)
                {
                    crc = Convert.ToUInt32(parts[1], 16);
                    return true;
                }
                if (parts[0] != "image" || parts.Length != 3)
                    throw new FormatException("Line " + (i + 1) + " is not an image line.");
                blocks[Convert.ToInt64(parts[1], 16)] = Hex_bytes(parts[2], i + 1);
            }
            return false;
        }

        #endregion
    }
}
