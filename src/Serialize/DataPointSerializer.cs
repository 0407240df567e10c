/*
 * Converts a tree of named, type-tagged values to and from either a text file or a checksummed
 * binary file. Callers build the tree with the AddValue/AddEnumValue/AddObject methods and read it
 * back through the GetValue family, which falls back to a caller default when a name is missing or
 * its tag differs. Both formats write one record per item, prefixed with its nesting level. A
 * nested object's children follow right after its own record at level + 1. Loading recurses on
 * that level and hands back the first record of a shallower level so the caller can continue with
 * it. P1_Serializer wires an object's save and load methods to the binary format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Analysis;
using System.Drawing;

namespace Serialize
{
     /// <summary>
     /// Ordered list of save items; each item pairs a name with a two-letter type tag that selects
     /// how its value is cast, written and parsed in every method below.
     /// </summary>
     public class cSaveItems
    {
        /// <summary>
        /// Insertion order is kept and is the order records are written; several items may share a
        /// name.
        /// </summary>
        public List<cSaveItem> SaveItems;

        public cSaveItems()
        {
            SaveItems = new List<cSaveItem>();
        }

        /// <summary>
        /// Each AddValue overload only picks the tag from the static parameter type, so the tag and
        /// the boxed value always match when added through these methods.
        /// </summary>
        public void AddValue(string name, bool value)
        {
            SaveItems.Add(new cSaveItem(name, "BL", value));
        }

        public void AddValue(string name, char value)
        {
            SaveItems.Add(new cSaveItem(name, "CH", value));
        }

        public void AddValue(string name, string value)
        {
            SaveItems.Add(new cSaveItem(name, "TX", value));
        }

        public void AddValue(string name, Int16 value)
        {
            SaveItems.Add(new cSaveItem(name, "I2", value));
        }

        public void AddValue(string name, Int32 value)
        {
            SaveItems.Add(new cSaveItem(name, "I4", value));
        }

        public void AddValue(string name, Int64 value)
        {
            SaveItems.Add(new cSaveItem(name, "I8", value));
        }

        public void AddValue(string name, float value)
        {
            SaveItems.Add(new cSaveItem(name, "FS", value));
        }

        public void AddValue(string name, double value)
        {
            SaveItems.Add(new cSaveItem(name, "FD", value));
        }

        public void AddValue(string name, DateTime value)
        {
            SaveItems.Add(new cSaveItem(name, "DT", value));
        }

        public void AddValue(string name, float[] value)
        {
            SaveItems.Add(new cSaveItem(name, "SA", value));
        }

        public void AddValue(string name, double[] value)
        {
            SaveItems.Add(new cSaveItem(name, "DA", value));
        }

        public void AddValue(string name, PointF value)
        {
            SaveItems.Add(new cSaveItem(name, "PT", value));
        }

        public void AddValue(string name, PointD value)
        {
            SaveItems.Add(new cSaveItem(name, "PD", value));
        }

        /// <summary>
        /// Enum values travel as their string form under their own tag, so GetValue(string) does
        /// not return them; read them with GetEnumValue.
        /// </summary>
        public void AddEnumValue(string name, string value)
        {
            SaveItems.Add(new cSaveItem(name, "EN", value));
        }

        /// <summary>
        /// The child is stored by reference and returned, so values added to it after this call
        /// still appear when the parent is saved.
        /// </summary>
        public cSaveItems AddObject(string name)
        {
            cSaveItems obj = new cSaveItems();
            SaveItems.Add(new cSaveItem(name, "OB", obj));
            return obj;
        }

        public int Count() { return SaveItems.Count; }

        /// <summary>
        /// Out-of-range positions, including negative ones, yield null instead of throwing.
        /// </summary>
        public cSaveItem this[int index]
        {
            get
            {
                return ((index >= 0) && (index < SaveItems.Count)) ? SaveItems[index] : null;
            }
        }

        /// <summary>
        /// Linear search that returns the first item with the exact, case-sensitive name, so a
        /// later duplicate is never reached here; null when none matches.
        /// </summary>
        public cSaveItem this[string str]
        {
            get
            {
                for (int i = 0; i < SaveItems.Count; i++)
                {
                    cSaveItem item = SaveItems[i];
                    if (item.Name == str) return SaveItems[i];
                }
                return null;
            }
        }

        /// <summary>
        /// Every GetValue overload returns the default unless the name exists and carries that
        /// overload's tag; for example, a value stored with tag I4 and read with an Int16 default
        /// gives back the default, and GetValue("x", 0) binds to the Int32 overload because 0 is an
        /// int literal.
        /// </summary>
        public bool GetValue(string str, bool def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "BL")) ? (bool)item.Value : def;
        }

        public char GetValue(string str, char def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "CH")) ? (char)item.Value : def;
        }

        public string GetValue(string str, string def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "TX")) ? (string)item.Value : def;
        }

        public Int16 GetValue(string str, Int16 def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "I2")) ? (Int16)item.Value : def;
        }

        public Int32 GetValue(string str, Int32 def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "I4")) ? (Int32)item.Value : def;
        }

        public Int64 GetValue(string str, Int64 def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "I8")) ? (Int64)item.Value : def;
        }

        public float GetValue(string str, float def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "FS")) ? (float)item.Value : def;
        }

        public double GetValue(string str, double def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "FD")) ? (double)item.Value : def;
        }

        public DateTime GetValue(string str, DateTime def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "DT")) ? (DateTime)item.Value : def;
        }

        public float[] GetValue(string str, float[] def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "SA")) ? (float[])item.Value : def;
        }

        public double[] GetValue(string str, double[] def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "DA")) ? (double[])item.Value : def;
        }

        public PointF GetValue(string str, PointF def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "PT")) ? (PointF)item.Value : def;
        }

        public PointD GetValue(string str, PointD def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "PD")) ? (PointD)item.Value : def;
        }
        public string GetEnumValue(string str, string def)
        {
            cSaveItem item = this[str];
            return ((item != null) && (item.Type == "EN")) ? (string)item.Value : def;
        }

        /// <summary>
        /// Returns null for a missing name, a non-object tag or an object item whose value is not a
        /// cSaveItems, so callers must check before walking into it.
        /// </summary>
        public cSaveItems GetObjectItems(string str)
        {
            cSaveItem item = this[str];
            if (item == null) return null;
            if (item.Type != "OB") return null;
            if (!(item.Value is cSaveItems)) return null;
            cSaveItems obj = (cSaveItems)item.Value;
            return obj;
        }

        /// <summary>
        /// Writes one text line per item as level, tag, name and value separated by single spaces;
        /// object items recurse with level + 1 right after their own line, which the text Load
        /// relies on to rebuild the nesting.
        /// </summary>
        public void Save(TextWriter file, int level)
        {
            for (int iloop = 0; iloop < Count(); iloop++)
            {
                cSaveItem item = SaveItems[iloop];
                // Four-digit zero-padded level, e.g. level 2 becomes "0002", so the loader can
                // read the level from a fixed column range.
                file.Write(level.ToString("D4") + " ");
                file.Write(item.Type + " ");
                file.Write(item.Name + " ");
                string str="";
                switch (item.Type)
                {
                    // Scalars go through TextWriter.WriteLine, which formats numbers and dates
                    // with the current culture; the text loader parses them with the same culture.
                    case "BL": file.WriteLine((bool)item.Value); break;
                    case "CH": file.WriteLine((char)item.Value); break;
                    case "TX": file.WriteLine((string)item.Value); break;
                    case "I2": file.WriteLine((Int16)item.Value); break;
                    case "I4": file.WriteLine((Int32)item.Value); break;
                    case "I8": file.WriteLine((Int64)item.Value); break;
                    case "FS": file.WriteLine((float)item.Value); break;
                    case "FD": file.WriteLine((double)item.Value); break;
                    case "DT": file.WriteLine((DateTime)item.Value); break;
                    // Array elements are joined with a space after each one, including the last;
                    // the loader trims and drops empty entries, so the trailing space does no
                    // harm.
                    case "SA":
                        {
                            float[] values = (float[])item.Value;
                            str = "";
                            for (int iii = 0; iii < values.Length; iii++) str += values[iii] + " ";
                            file.WriteLine(str);
                            break;
                        }
                    case "DA":
                         {
                             double[] values = (double[])item.Value;
                             str = "";
                             for (int iii = 0; iii < values.Length; iii++) str += values[iii] + " ";
                             file.WriteLine(str);
                             break;
                         }
                    case "PT":
                        {
                            PointF pt = (PointF)item.Value;
                            file.WriteLine(pt.X + " " + pt.Y);
                            break;
                        }
                    case "PD":
                        {
                            PointD pt = (PointD)item.Value;
                            file.WriteLine(pt.X + " " + pt.Y);
                            break;
                        }
                    case "EN": file.WriteLine((string)item.Value); break;
                    // An object line carries no value, only an empty remainder after the name, and
                    // its children follow on the next lines.
                    case "OB":
                        if (item.Value is cSaveItems)
                        {
                            cSaveItems obj = (cSaveItems)item.Value;
                            file.WriteLine();
                            obj.Save(file, level + 1);
                        }
                        break;
                    default:break;
                }
            }
        }

        /// <summary>
        /// Writes a fixed header line, then the tree starting at level 1; any exception is shown in
        /// a message box instead of reaching the caller.
        /// </summary>
        public void SaveTextFile(string filename)
        {
            try
            {
                TextWriter file = new StreamWriter(filename);
                try
                {
                    file.WriteLine("BRARIVO_Wall Version A");
                    Save(file, 1);
                    file.Flush();
                }
                finally
                {
                    // Closing in finally releases the file even when Save throws part way through.
                    file.Close();
                }
                file = null;
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.ToString());
            }
        }

        /// <summary>
        /// Appends a length-prefixed ASCII string at index and advances index past it; characters
        /// outside ASCII are replaced during encoding, so the byte count still equals the character
        /// count.
        /// </summary>
        void AddString(byte[] bytes, string s, ref byte index)
        {
            if (s == null) s = "";
            // One byte is reserved for the length prefix; with the 127-byte buffer and a name
            // starting at index 3, a name can have at most 123 characters, and a string value gets
            // only what the name left over.
            if (s.Length > bytes.Length - index - 1) throw new ArgumentException("text too long for a binary save line (" + s.Length + " characters)");
            byte silen = (byte)s.Length;
            bytes[index++] = silen;
            if (silen > 0)
            {
                if (silen <= 255)  // max what byte can hold
                {
                    Array.Copy(System.Text.Encoding.ASCII.GetBytes(s), 0, bytes, index, silen);
                    index += silen;
                }
            }
        }

        /// <summary>
        /// Emits one binary record: a length byte, the first index bytes of the buffer, and a
        /// checksum byte chosen so the length byte, payload and checksum sum to zero modulo 256.
        /// </summary>
        void WriteLine(BinaryWriter file, byte[] bytes, byte index)
        {
            // The length counts the payload plus the trailing checksum byte, which is exactly what
            // the loader reads after the length byte.
            file.Write((byte)(index + 1));
            file.Write(bytes, 0, index);
            // Worked example: index 5 gives length byte 6; if the payload sums to 100, checksum is
            // 106, the written byte is 256 - 106 = 150, and the loader's sum 6 + 100 + 150 = 256
            // is 0 modulo 256.
            int checksum = index + 1;
            for (int i = 0; i < index; i++) checksum += bytes[i];
            file.Write((byte)(0x100 - (checksum & 0xFF)));
        }

        /// <summary>
        /// Binary counterpart of the text Save: the record layout is level, two tag bytes, the
        /// length-prefixed name, then the value. Arrays put only their element count in the record
        /// and write the elements right after it, with a checksum of their own.
        /// </summary>
        public void Save(BinaryWriter file, int level)
        {
            for (int iloop = 0; iloop < Count(); iloop++)
            {
                cSaveItem item = SaveItems[iloop];
                byte index = 0;
                byte len;
                int len0;
                // Records are built in a fixed 127-byte buffer, so level, tag, name and value
                // together must fit in it; the length byte then stays at most 128.
                byte[] bytes = new byte[127];
                byte[] bytes4 = new byte[32];
                // The level is truncated to one byte, so nesting deeper than 255 levels does not
                // round-trip.
                bytes[0] = (byte)level;
                bytes[1] = (byte)item.Type[0];
                bytes[2] = (byte)item.Type[1];
                index = 3;
                // An exception thrown while adding the name is outside the per-item try below, so
                // it leaves this method and ends the whole save in the caller's catch.
                AddString(bytes, item.Name, ref index);
                // A failure on a single item's value is reported and skipped, and the loop goes on
                // with the next item; its record is never written, because WriteLine is the last
                // step of each case.
                try
                {
                    switch (item.Type)
                    {
                        case "BL": bytes[index++] = (bool)item.Value ? (byte)1 : (byte)0; WriteLine(file, bytes, index); break;
                        // Only the low byte of the character is stored, so characters above 255 do
                        // not round-trip.
                        case "CH": { char c = (char)item.Value; bytes[index++] = (byte)c; WriteLine(file, bytes, index); break; }
                        case "TX":
                            {
                                string s = (string)item.Value;
                                AddString(bytes, s, ref index);
                                WriteLine(file, bytes, index);
                                break;
                            }
                        case "I2":
                            {
                                len = 2;
                                Array.Copy(BitConverter.GetBytes((Int16)item.Value), 0, bytes, index, len);
                                index += len;
                                WriteLine(file, bytes, index);
                                break;
                            }
                        case "I4":
                            {
                                len = 4;
                                Array.Copy(BitConverter.GetBytes((Int32)item.Value), 0, bytes, index, len);
                                index += len;
                                WriteLine(file, bytes, index);
                                break;
                            }
                        case "I8":
                            {
                                len = 8;
                                Array.Copy(BitConverter.GetBytes((Int64)item.Value), 0, bytes, index, len);
                                index += len;
                                WriteLine(file, bytes, index);
                                break;
                            }
                        case "FS":
                            {
                                len = 4;
                                Array.Copy(BitConverter.GetBytes((float)item.Value), 0, bytes, index, len);
                                index += len;
                                WriteLine(file, bytes, index);
                                break;
                            }
                        case "FD":
                            {
                                len = 8;
                                Array.Copy(BitConverter.GetBytes((double)item.Value), 0, bytes, index, len);
                                index += len;
                                WriteLine(file, bytes, index);
                                break;
                            }
                        case "DT": 
                            {
                                len = 8;
                                // ToBinary packs the ticks and the DateTime kind into one long,
                                // which DateTime.FromBinary in the loader restores.
                                long v = ((DateTime)item.Value).ToBinary();
                                Array.Copy(BitConverter.GetBytes(v), 0, bytes, index, len);
                                index += len;
                                WriteLine(file, bytes, index);
                                break;
                            }
                        // The record holds only the 4-byte element count; the elements follow as
                        // raw floats and then one checksum byte over their bytes, and an empty
                        // array writes neither.
                        case "SA":
                            {
                                float[] values = (float[])item.Value;

                                len0 = (int)values.Length;
                                if (len0 < int.MaxValue)
                                {
                                    len = 4;
                                    Array.Copy(BitConverter.GetBytes(len0), 0, bytes, index, len);
                                    index += len;
                                    WriteLine(file, bytes, index);
                                    if (len0 > 0)
                                    {
                                        // This checksum covers only the element bytes, not the
                                        // count, and the loader recomputes it the same way.
                                        int checksum = 0;
                                        for (int iii = 0; iii < len0; iii++)
                                        {
                                            file.Write(values[iii]);
                                            bytes4 = BitConverter.GetBytes(values[iii]);
                                            for (int loop = 0; loop < bytes4.Length; loop++) checksum += bytes4[loop];
                                        }
                                        // Same rule as in WriteLine: the element bytes plus this
                                        // byte sum to zero modulo 256.
                                        file.Write((byte)(0x100 - (checksum & 0xFF)));
                                    }
                                }
                                break;
                            }
                        case "DA":
                            {
                                double[] values = (double[])item.Value;

                                len0 = (int)values.Length;
                                if (len0 < int.MaxValue)
                                {
                                    len = 4;
                                    Array.Copy(BitConverter.GetBytes(len0), 0, bytes, index, len);
                                    index += len;
                                    WriteLine(file, bytes, index);
                                    if (len0 > 0)
                                    {
                                        int checksum = 0;
                                        for (int iii = 0; iii < len0; iii++)
                                        {
                                            file.Write(values[iii]);
                                            bytes4 = BitConverter.GetBytes(values[iii]);
                                            for (int loop = 0; loop < bytes4.Length; loop++) checksum += bytes4[loop];
                                        }
                                        file.Write((byte)(0x100 - (checksum & 0xFF)));
                                    }
                                }
                                break;
                            }
                        case "PT":
                            {
                                len = 4;
                                PointF pt = (PointF)item.Value;
                                Array.Copy(BitConverter.GetBytes(pt.X), 0, bytes, index, len); index += len;
                                Array.Copy(BitConverter.GetBytes(pt.Y), 0, bytes, index, len); index += len;
                                WriteLine(file, bytes, index);
                                break;
                            }
                        case "PD":
                            {
                                len = 8;
                                PointD pt = (PointD)item.Value;
                                Array.Copy(BitConverter.GetBytes(pt.X), 0, bytes, index, len); index += len;
                                Array.Copy(BitConverter.GetBytes(pt.Y), 0, bytes, index, len); index += len;
                                WriteLine(file, bytes, index);
                                break;
                            }
                        case "EN":
                            {
                                string s = (string)item.Value;
                                AddString(bytes, s, ref index);
                                WriteLine(file, bytes, index);
                                break;
                            }
                        case "OB":
                            if (item.Value is cSaveItems)
                            {
                                cSaveItems obj = (cSaveItems)item.Value;
                                // The object record is just level, tag and name; its children are
                                // written right after it with level + 1.
                                WriteLine(file, bytes, index);
                                obj.Save(file, level + 1);
                            }
                            break;
                        default: break;
                    }
                }
                catch (Exception exc) { System.Windows.Forms.MessageBox.Show("Error Saving: " + item.Name + Environment.NewLine + Environment.NewLine + exc.ToString()); }
            }
        }

        /// <summary>
        /// FileMode.Create replaces any existing file; unlike the text format, no header is
        /// written, so the first byte is already a record length.
        /// </summary>
        public void SaveBinaryFile(string filename)
        {
            try
            {
                FileStream fileS = new FileStream(filename, FileMode.Create, FileAccess.Write);
                BinaryWriter file = new BinaryWriter(fileS);
                try
                {
                    Save(file, 1);
                }
                finally
                {
                    file.Close();
                }
                fileS = null;
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.ToString());
            }
        }

        /// <summary>
        /// Reads lines belonging to level lvl into this list and returns the first line whose level
        /// differs, so the caller can process it; returns an empty string at end of stream.
        /// </summary>
        public string Load(StreamReader sr, int lvl)
        {
            char[] split = new char[] { ' ' };

            while (!sr.EndOfStream)
            {
                string str = sr.ReadLine();
                // Lines shorter than 10 characters are skipped; the shortest valid line, e.g.
                // "0001 OB a ", is exactly 10 characters long.
                while (str.Length >= 10)
                {
                    string sLevel = str.Substring(0, 4);
                    int level = 0;
                    if (int.TryParse(sLevel, out level))
                    {
                        // A line for another level ends this call and is handed back unprocessed,
                        // so the loop of an enclosing call picks it up.
                        if (lvl != level) return str;
                        // Fixed columns from Save: level in 0-3, tag in 5-6, name from column 8 up
                        // to the next space.
                        string Type = str.Substring(5, 2);
                        int index = str.IndexOf(' ', 8);
                        string Name = str.Substring(8, index - 8);
                        // Everything after the name's terminating space is the value text, empty
                        // when the line ends right after the name.
                        string line = (str.Length > (index + 1) ? str.Substring(index + 1) : "");
                        if (Type == "OB")
                        {
                            cSaveItems obj = new cSaveItems();
                            SaveItems.Add(new cSaveItem(Name, "OB", obj));
                            // The nested call consumes the child lines and returns the next line
                            // of a shallower level, which the inner while then processes in place
                            // of reading a new one.
                            str = obj.Load(sr, level + 1);
                        }
                        else
                        {
                            // bool is written as "True" or "False", so any other text loads as
                            // false.
                            if (Type == "BL") AddValue(Name, line == "True" ? true : false);
                            // A char line with nothing after the name loads as a space.
                            if (Type == "CH") AddValue(Name, line.Length > 0 ? line[0] : ' ');
                            if (Type == "TX") AddValue(Name, line);
                            if (Type == "I2") AddValue(Name, Int16.Parse(line));
                            if (Type == "I4") AddValue(Name, Int32.Parse(line));
                            if (Type == "I8") AddValue(Name, Int64.Parse(line));
                            if (Type == "FS") AddValue(Name, float.Parse(line));
                            if (Type == "FD") AddValue(Name, double.Parse(line));
                            // Parse failures throw out of Load; LoadTextFile catches them, so the
                            // items read before the failure stay in the list.
                            if (Type == "DT") AddValue(Name, DateTime.Parse(line));
                            if (Type == "SA")
                            {
                                string[] words = line.Trim().Split(split, StringSplitOptions.RemoveEmptyEntries);
                                int len = words.Length;
                                float[] fa = new float[len];
                                for (int i = 0; i < len; i++) fa[i] = float.Parse(words[i].Trim());
                                AddValue(Name, fa);
                            }
                            if (Type == "DA")
                            {
                                string[] words = line.Trim().Split(split, StringSplitOptions.RemoveEmptyEntries);
                                int len = words.Length;
                                double[] da = new double[len];
                                for (int i = 0; i < len; i++) da[i] = double.Parse(words[i].Trim());
                                AddValue(Name, da);
                            }
                            if (Type == "PT") // PointF
                            {
                                // Without RemoveEmptyEntries, extra spaces would yield empty
                                // words; a point with fewer than two words is silently left out.
                                string[] words = line.Trim().Split(split);
                                if (words.Length >= 2)
                                {
                                    float x = float.Parse(words[0].Trim());
                                    float y = float.Parse(words[1].Trim());
                                    PointF pt = new PointF(x, y);
                                    AddValue(Name, pt);
                                }
                            }
                            if (Type == "PD") //PointD
                            {
                                string[] words = line.Trim().Split(split);
                                if (words.Length >= 2)
                                {
                                    double x = double.Parse(words[0].Trim());
                                    double y = double.Parse(words[1].Trim());
                                    PointD pt = new PointD(x, y);
                                    AddValue(Name, pt);
                                }
                            }
                            if (Type == "EN") AddEnumValue(Name, line);
                            // Clearing the line ends the inner loop so the outer loop reads the
                            // next one.
                            str = "";
                        }
                    }
                    else
                    {
                        // A line whose first four characters are not a number is dropped.
                        str = "";
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Returns true only when the whole load finishes without an exception; the header line is
        /// read and skipped without being checked.
        /// </summary>
        public bool LoadTextFile(string filename)
        {
            bool ok = false;
            try
            {
                using (StreamReader sr = new StreamReader(filename))
                {
                    sr.ReadLine();
                    Load(sr, 1);
                    ok = true;
                }
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.ToString());
            }
            return ok;
        }

        /// <summary>
        /// Reads binary records of level lvl into this list until end of stream or a record of
        /// another level. False means a length, checksum or size check failed. True also covers
        /// stopping at a shallower level, with the stream moved back to that record.
        /// </summary>
        public bool Load(BinaryReader br, int lvl)
        {
            while (br.BaseStream.Position < br.BaseStream.Length)
            {
                int index, i, len;
                // The length byte counts payload plus checksum, matching WriteLine.
                byte linelen = br.ReadByte();
                byte[] bytes = br.ReadBytes(linelen);
                // A short read means the stream ended inside the record.
                if( linelen != bytes.Length ) return false;
                // Length byte plus every following byte, checksum included, must sum to zero
                // modulo 256, as in the WriteLine example.
                int checksum = linelen;
                for (int loop = 0; loop < linelen; loop++) checksum += bytes[loop];
                if( (byte)(checksum & 0xFF) != 0 ) return false;
                index = bytes[0];
                if (index != lvl)
                {
                    // Moves back over the payload and the length byte so the enclosing call reads
                    // this record again as one of its own.
                    br.BaseStream.Position -= (linelen + 1);
                    return true;    //if level is not correct rewind one line and indicate ok
                }
                string type = System.Text.Encoding.ASCII.GetString(bytes, 1, 2);
                byte namelen = bytes[3];
                // Rejects a name length that would run past the end of the record.
                if (namelen > bytes.Length - 3) return false;
                string Name = System.Text.Encoding.ASCII.GetString(bytes, 4, namelen);
                float[] fa;
                double[] da;

                if (type == "OB")
                {
                    cSaveItems obj = new cSaveItems();
                    SaveItems.Add(new cSaveItem(Name, "OB", obj));
                    // A failed child load fails the whole load; on success the child has stopped
                    // at a record of a shallower level or at end of stream, and this loop resumes
                    // there.
                    if (!obj.Load(br, index + 1)) return false;
                }
                else
                {
                    // The value starts after the level byte, two tag bytes, the name length byte
                    // and the name itself.
                    i = namelen + 4;

                    if (type == "BL") AddValue(Name, bytes[i] > 0 ? true : false);
                    if (type == "CH") AddValue(Name, (char)bytes[i]);
                    if (type == "TX")
                    {
                        // String values carry their own length prefix, written by AddString after
                        // the name.
                        byte LenTx = bytes[i];
                        String TxStr = System.Text.Encoding.ASCII.GetString(bytes, i + 1, LenTx);
                        AddValue(Name, TxStr);
                    }
                    if (type == "I2") AddValue(Name, BitConverter.ToInt16(bytes, i));
                    if (type == "I4") AddValue(Name, BitConverter.ToInt32(bytes, i));
                    if (type == "I8") AddValue(Name, BitConverter.ToInt64(bytes, i));
                    if (type == "FS") AddValue(Name, BitConverter.ToSingle(bytes, i));
                    if (type == "FD") AddValue(Name, BitConverter.ToDouble(bytes, i));
                    if (type == "DT")
                    {
                        Int64 value = BitConverter.ToInt64(bytes, i);
                        AddValue(Name, DateTime.FromBinary(value));
                    }
                    if (type == "SA")
                    {
                        checksum = 0;
                        len = BitConverter.ToInt32(bytes, i);
                        // The element count must be non-negative and fit into the bytes left in
                        // the stream, e.g. 40 bytes left allows at most 10 floats, so a corrupt
                        // count cannot allocate a huge array.
                        if (len < 0 || len > (br.BaseStream.Length - br.BaseStream.Position) / sizeof(float)) return false;
                        fa = new float[len];
                        for (int loop = 0; loop < len; loop++)
                        {
                            fa[loop] = br.ReadSingle();
                            bytes = BitConverter.GetBytes(fa[loop]);
                            for (int loop1 = 0; loop1 < bytes.Length; loop1++) checksum += bytes[loop1];
                        }
                        // Adds the stored checksum byte; a correct stream brings the total to zero
                        // modulo 256.
                        checksum += br.ReadByte();
                        if( (byte)(checksum & 0xFF) != 0) return false;
                        AddValue(Name, fa);
                    }
                    if (type == "DA")
                    {
                        checksum = 0;
                        len = BitConverter.ToInt32(bytes, i);
                        // Same bound as for floats, with 8 bytes per double.
                        if (len < 0 || len > (br.BaseStream.Length - br.BaseStream.Position) / sizeof(double)) return false;
                        da = new double[len];
                        for (int loop = 0; loop < len; loop++)
                        {
                            da[loop] = br.ReadDouble();
                            bytes = BitConverter.GetBytes(da[loop]);
                            for (int loop1 = 0; loop1 < bytes.Length; loop1++) checksum += bytes[loop1];
                        }
                        checksum += br.ReadByte();
                        if ((byte)(checksum & 0xFF) != 0) return false;
                        AddValue(Name, da);
                    }
                    if (type == "PT") // PointF
                    {
                        float x = BitConverter.ToSingle(bytes, i);
                        float y = BitConverter.ToSingle(bytes, i + 4);
                        PointF pt = new PointF(x, y);
                        AddValue(Name, pt);
                    }
                    if (type == "PD") // PointD
                    {
                        double x = BitConverter.ToDouble(bytes, i);
                        double y = BitConverter.ToDouble(bytes, i + 8);
                        PointD pt = new PointD(x, y);
                        AddValue(Name, pt);
                    }
                    if (type == "EN")
                    {
                        byte LenTx = bytes[i];
                        String TxStr = System.Text.Encoding.ASCII.GetString(bytes, i + 1, LenTx);
                        AddEnumValue(Name, TxStr);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only for a load that passes every check; a failed check and an exception
        /// are each reported in a message box and give false.
        /// </summary>
        public bool LoadBinaryFile(string filename)
        {
            FileStream fileS;
            bool ok = false;
            try
            {
                fileS = new FileStream(filename, FileMode.Open, FileAccess.Read);
                BinaryReader file = new BinaryReader(fileS);
                try
                {
                    if (Load(file, 1)) ok = true; else System.Windows.Forms.MessageBox.Show("Error reading " + filename, "File Error", System.Windows.Forms.MessageBoxButtons.OK);
                }
                finally
                {
                    // Closing the reader in finally also closes the underlying FileStream.
                    file.Close();
                }
                fileS = null;
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.ToString());
            }
            return ok;
        }
    }

    /// <summary>
    /// Bridges an object that knows how to fill and read a cSaveItems tree to the binary file
    /// format.
    /// </summary>
    public class P1_Serializer
    {
        public P1_Serializer()
        {
        }

        /// <summary>
        /// The object fills a fresh tree, which is then written with SaveBinaryFile; its errors
        /// show a message box rather than throwing.
        /// </summary>
        public void SerializeObject(string filename, P1_ObjectToSerialize objectToSerialize)
        {
            cSaveItems items = new cSaveItems();
            objectToSerialize.SaveObjectData(items);
            items.SaveBinaryFile(filename);
        }

        /// <summary>
        /// Returns false for a null object or a failed file load, so LoadObjectData is called only
        /// with a tree that loaded completely.
        /// </summary>
        public bool DeSerializeObject(string filename, P1_ObjectToSerialize objectToSerialize)
        {
            if (objectToSerialize == null) return false;
            cSaveItems items = new cSaveItems();
            if (!items.LoadBinaryFile(filename)) return false;
            objectToSerialize.LoadObjectData(items);
            return true;
        }
    }

}
