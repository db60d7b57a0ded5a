// Stand-in for Sharp7 (S7 protocol client of SINAMICS drives / S7 PLCs): not the real library;
// an in-memory device for runs and tests. A test sets up a device with S7Client.AddDevice(ip) and
// presets its memory; ConnectTo refuses (non-zero code) any address with no device set up, and a
// device removed with RemoveDevice drops its open connections.
// Memory of a drive as the core addresses it: DB number = parameter number, address = drive
// object * 1024 + parameter index; each address holds one element (4 bytes, big-endian, 16-bit
// values in the low two bytes). Addresses never written read as zero.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Sharp7
{
    public static class S7Consts
    {
        internal const int S7AreaDB = 0x84;
        public const int S7WLReal = 0x08;
    }

    /// <summary>Big-endian S7 data conversions.</summary>
    public static class S7
    {
        public static void SetIntAt(byte[] buffer, int pos, short value)
        {
            buffer[pos] = (byte)(value >> 8);
            buffer[pos + 1] = (byte)value;
        }

        public static void SetDIntAt(byte[] buffer, int pos, int value)
        {
            for (int i = 0; i < 4; i++) buffer[pos + i] = (byte)(value >> (24 - 8 * i));
        }

        public static void SetRealAt(byte[] buffer, int pos, float value) => SetDIntAt(buffer, pos, BitConverter.SingleToInt32Bits(value));
    }

    /// <summary>One device in the in-memory registry.</summary>
    public class S7Device
    {
        readonly Dictionary<(int Db, int Address), byte[]> memory = new Dictionary<(int, int), byte[]>();

        public byte[] Get(int db, int address, int size)
        {
            byte[] result = new byte[size];
            lock (memory)
                if (memory.TryGetValue((db, address), out byte[] stored)) Array.Copy(stored, result, Math.Min(size, stored.Length));
            return result;
        }

        /// <summary>Writes bytes at the start of the element db/address, keeping the rest.</summary>
        public void Set(int db, int address, byte[] data)
        {
            lock (memory)
            {
                memory.TryGetValue((db, address), out byte[] stored);
                byte[] element = new byte[Math.Max(data.Length, stored?.Length ?? 0)];
                stored?.CopyTo(element, 0);
                data.CopyTo(element, 0);
                memory[(db, address)] = element;
            }
        }

        /// <summary>Presets a 32-bit element (i16/u16/i32/u32 alike).</summary>
        public void Set(int db, int address, int value) { byte[] b = new byte[4]; S7.SetDIntAt(b, 0, value); Set(db, address, b); }

        public void Set(int db, int address, float value) { byte[] b = new byte[4]; S7.SetRealAt(b, 0, value); Set(db, address, b); }
    }

    public class S7Client
    {
        public static readonly ConcurrentDictionary<string, S7Device> Devices = new ConcurrentDictionary<string, S7Device>();

        public static S7Device AddDevice(string ip) => Devices.GetOrAdd(ip, _ => new S7Device());

        public static void RemoveDevice(string ip) => Devices.TryRemove(ip, out _);

        internal const int ErrConnectionFailed = 0x0002, ErrNotConnected = 0x0009, ErrBufferTooSmall = 0x0010, ErrWordLength = 0x0011;
        string ip;
        S7Device device;

        public bool Connected => Link != null;

        internal S7Device Link => device != null && Devices.TryGetValue(ip, out S7Device d) && d == device ? device : null;

        public int ConnectTo(string address, int rack, int slot)
        {
            ip = address?.Trim() ?? "";
            device = Devices.TryGetValue(ip, out S7Device d) ? d : null;
            return device == null ? ErrConnectionFailed : 0;
        }

        public int Disconnect()
        {
            device = null;
            return 0;
        }

        public string ErrorText(int error) => error switch
        {
            0 => "OK",
            ErrConnectionFailed => "TCP : Connection failed",
            ErrNotConnected => "CLI : Client not connected",
            ErrBufferTooSmall => "CLI : Buffer too small",
            ErrWordLength => "CLI : Invalid word length",
            _ => "Unknown error (0x" + error.ToString("X") + ")"
        };

        internal static int ElementSize(int wordLen) => wordLen switch { 1 or 2 or 3 => 1, 4 or 5 => 2, 6 or 7 or 8 => 4, _ => 0 };

        /// <summary>Reads amount elements of a drive parameter, starting at index start.</summary>
        public int ReadDrvArea(int doNumber, int parameterNumber, int start, int amount, int wordLen, byte[] buffer)
        {
            S7Device d = Link;
            int size = ElementSize(wordLen);
            if (d == null) return ErrNotConnected;
            if (size == 0) return ErrWordLength;
            if (buffer.Length < amount * size) return ErrBufferTooSmall;
            for (int k = 0; k < amount; k++)
                d.Get(parameterNumber, doNumber * 1024 + start + k, size).CopyTo(buffer, k * size);
            return 0;
        }

        public int DBWrite(int dbNumber, int start, int size, byte[] buffer)
        {
            S7Device d = Link;
            if (d == null) return ErrNotConnected;
            if (buffer.Length < size) return ErrBufferTooSmall;
            d.Set(dbNumber, start, buffer[..size]);
            return 0;
        }
    }

    /// <summary>Collects up to 20 items with Add, then reads or writes them all in one go; the items
    /// stay until Clear. Items and results are kept per calling thread, so threads that share one
    /// client (the core's worker and timer threads do) don't mix their requests.</summary>
    public class S7MultiVar
    {
        readonly S7Client client;
        readonly ThreadLocal<List<(int Db, int Start, int Size, Array Buffer)>> items = new ThreadLocal<List<(int, int, int, Array)>>(() => new List<(int, int, int, Array)>());
        readonly ThreadLocal<int[]> results = new ThreadLocal<int[]>(() => new int[0]);

        public int[] Results => results.Value;

        public S7MultiVar(S7Client client) => this.client = client;

        public bool Add<T>(int area, int wordLen, int dbNumber, int start, int amount, ref T[] buffer) where T : struct
        {
            int size = S7Client.ElementSize(wordLen) * amount;
            if (area != S7Consts.S7AreaDB || size == 0 || Buffer.ByteLength(buffer) < size || items.Value.Count >= 20) return false;
            items.Value.Add((dbNumber, start, size, buffer));
            return true;
        }

        public int Read() => Run(false);

        public int Write() => Run(true);

        public void Clear() => items.Value.Clear();

        int Run(bool write)
        {
            S7Device d = client.Link;
            var list = items.Value;
            int[] res = results.Value = new int[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                if (d == null) { res[i] = S7Client.ErrNotConnected; continue; }
                byte[] bytes = new byte[item.Size];
                if (write)
                {
                    Buffer.BlockCopy(item.Buffer, 0, bytes, 0, item.Size);
                    d.Set(item.Db, item.Start, bytes);
                }
                else Buffer.BlockCopy(d.Get(item.Db, item.Start, item.Size), 0, item.Buffer, 0, item.Size);
            }
            return d == null ? S7Client.ErrNotConnected : 0;
        }
    }
}
