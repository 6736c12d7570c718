// Stand-in for GuerrillaNtp (not served here): NtpClient really asks the named NTP server over UDP
// (one SNTP v4 client request, RFC 4330) and NtpPacket computes CorrectionOffset from the reply's
// timestamps. Without network the host lookup, the send or the wait (Timeout) throws a
// SocketException, as the real client does. Only the members 004_ObteTo calls.
using System;
using System.Net;
using System.Net.Sockets;

namespace GuerrillaNtp
{
    public class NtpClient : IDisposable
    {
        private readonly UdpClient udp = new UdpClient(AddressFamily.InterNetwork);
        private readonly string host;
        private readonly int port;

        public NtpClient(string host, int port = 123)
        {
            this.host = host;
            this.port = port;
            Timeout = TimeSpan.FromSeconds(1);
        }

        public TimeSpan Timeout
        {
            get => TimeSpan.FromMilliseconds(udp.Client.ReceiveTimeout);
            set => udp.Client.ReceiveTimeout = (int)value.TotalMilliseconds;
        }

        public NtpPacket Query()
        {
            var request = new byte[48];
            request[0] = 0x23; // leap 0, version 4, mode 3 (client)
            NtpPacket.WriteTimestamp(request, 40, DateTime.UtcNow);
            udp.Connect(host, port);
            udp.Send(request, request.Length);
            IPEndPoint from = null;
            byte[] reply = udp.Receive(ref from);
            var packet = new NtpPacket(reply, DateTime.UtcNow);
            if (reply.Length < 48 || (reply[0] & 7) != 4)
                throw new InvalidOperationException("Invalid NTP reply.");
            return packet;
        }

        public void Dispose() => udp.Close();
    }

    public class NtpPacket
    {
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly byte[] bytes;
        private readonly DateTime destination;

        internal NtpPacket(byte[] bytes, DateTime destination)
        {
            this.bytes = bytes;
            this.destination = destination;
        }

        // ((T2 - T1) + (T3 - T4)) / 2: origin T1, server receive T2, server transmit T3, arrival T4.
        public TimeSpan CorrectionOffset => TimeSpan.FromTicks(
            ((ReadTimestamp(32) - ReadTimestamp(24)) + (ReadTimestamp(40) - destination)).Ticks / 2);

        private DateTime ReadTimestamp(int offset)
        {
            ulong seconds = ReadUInt32(offset), fraction = ReadUInt32(offset + 4);
            return Epoch.AddTicks((long)(seconds * TimeSpan.TicksPerSecond + (fraction * TimeSpan.TicksPerSecond >> 32)));
        }

        private ulong ReadUInt32(int offset) =>
            (ulong)bytes[offset] << 24 | (ulong)bytes[offset + 1] << 16 | (ulong)bytes[offset + 2] << 8 | bytes[offset + 3];

        internal static void WriteTimestamp(byte[] buffer, int offset, DateTime time)
        {
            ulong ticks = (ulong)(time - Epoch).Ticks;
            ulong seconds = ticks / TimeSpan.TicksPerSecond;
            ulong fraction = ((ticks % TimeSpan.TicksPerSecond) << 32) / TimeSpan.TicksPerSecond;
            ulong value = seconds << 32 | fraction;
            for (int i = 7; i >= 0; i--, value >>= 8) buffer[offset + i] = (byte)value;
        }
    }
}
