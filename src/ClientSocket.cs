/*
 * Client side of a framed TCP connection where each frame is a 2-byte length that counts itself,
 * followed by a body. ConnectAsync connects, reads one handshake frame that may carry two keys,
 * then starts a reader thread. The reader passes each body to the processPacket callback and calls
 * afterClose once reading stops. ServerKey0 decrypts incoming bodies and ServerKey1 encrypts
 * outgoing ones, and each key is replaced by its InnoHash after every packet, so both ends must
 * handle packets in the same order.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace KALauncher
{
    class ClientSocket : IDisposable
    {
        public bool Disconnected => !client.Connected;

        public string Host { get; private set; }

        public int Port { get; private set; }

        public int ServerType { get; private set; }

        /// <summary>
        /// Null means incoming bodies are passed on as received; otherwise it decrypts the next
        /// body and then advances.
        /// </summary>
        public int? ServerKey0 { get; set; }

        /// <summary>
        /// Null means outgoing bodies are sent as is; otherwise it encrypts the next body and then
        /// advances.
        /// </summary>
        public int? ServerKey1 { get; set; }

        private Action<InPacket> ProcessPacket { get; }
        private Action AfterClose { get; }

        private const string LAUNCHER_KEY0 = "LAUNCHER_KEY0_PLACEHOLDER";
        private const string LAUNCHER_KEY1 = "LAUNCHER_KEY1_PLACEHOLDER";

        private readonly TcpClient client = new TcpClient();

        public ClientSocket(string host, int port, int serverType, Action<InPacket> processPacket, Action afterClose)
        {
            Host = host;
            Port = port;
            ServerType = serverType;
            ProcessPacket = processPacket;
            AfterClose = afterClose;
        }

        /// <summary>
        /// Returns 0 on success, the socket error code if connecting fails, -1 for a handshake
        /// length below 2 or a wrong first check string, and -2 for a wrong second one. A handshake
        /// whose first two bytes are not 1 and 1 leaves both keys null and still returns 0.
        /// </summary>
        public async Task<int> ConnectAsync()
        {
            try
            {
                await client.ConnectAsync(Host, Port);
            }
            catch (SocketException ex)
            {
                return ex.ErrorCode;
            }
            var stream = client.GetStream();
            {
                var i = 2;
                var buf = new byte[i];
                var size = await ReadFullyAsync(stream, buf, i);
                if (size != 0)
                {
                    if (size == i)
                    {
                        // The prefix includes its own two bytes: header bytes 0A 00 on a
                        // little-endian host give 10, leaving 8 body bytes.
                        i = BitConverter.ToUInt16(buf, 0) - i;
                        if (i < 0)
                            return -1;
                        buf = new byte[i];
                        size = await ReadFullyAsync(stream, buf, i);
                        if (size != 0)
                        {
                            if (size == i)
                            {
                                var iPacket = new InPacket(buf);
                                var opcode = iPacket.ReadByte();
                                var mode = iPacket.ReadByte();
                                if (opcode == 1 && mode == 1)
                                {
                                    // Each key is stored before its check string is compared, so a
                                    // failed check can leave keys set, and the reader is not
                                    // started.
                                    ServerKey0 = iPacket.ReadInt32();

                                    var key = iPacket.ReadString(256);
                                    if (key != LAUNCHER_KEY0)
                                        return -1;

                                    ServerKey1 = iPacket.ReadInt32();

                                    key = iPacket.ReadString(256);
                                    if (key != LAUNCHER_KEY1)
                                        return -2;
                                }
                            }
                            else
                            {
                                stream.Seek(-size, System.IO.SeekOrigin.Current);
                            }
                        }
                    }
                    else
                    {
                        stream.Seek(-size, System.IO.SeekOrigin.Current);
                    }
                }
            }
            // Also reached when the stream ended early or the handshake carried no keys.
            StartReadPacketThread();
            return 0;
        }

        private void StartReadPacketThread()
        {
            var thread = new Thread(new ThreadStart(async () =>
            {
                try
                {
                    var stream = client.GetStream();
                    // End of stream or a length below 2 leaves the loop, and the throw below sends
                    // that into the same catch as read errors, so AfterClose runs on both.
                    while (true)
                    {
                        var i = 2;
                        var buf = new byte[i];
                        var size = await ReadFullyAsync(stream, buf, i);
                        if (size == 0)
                            break;
                        if (size == i)
                        {
                            i = BitConverter.ToUInt16(buf, 0) - i;
                            if (i < 0)
                                break;
                            buf = new byte[i];
                            size = await ReadFullyAsync(stream, buf, i);
                            if (size == 0)
                                break;
                            if (size == i)
                            {
                                // Every frame must be decrypted and the key advanced in arrival
                                // order; skipping one would leave later frames decrypted with the
                                // wrong key.
                                if (ServerKey0.HasValue)
                                {
                                    Cipher.Decrypt(ServerKey0.Value, buf);
                                    ServerKey0 = Cipher.InnoHash(ServerKey0.Value);
                                }
                                var iPacket = new InPacket(buf);
                                // Runs inside the read loop, so the next frame is read only after
                                // it returns, and an exception from it ends the loop.
                                ProcessPacket(iPacket);
                            }
                            else
                            {
                                stream.Seek(-size, System.IO.SeekOrigin.Current);
                            }
                        }
                        else
                        {
                            stream.Seek(-size, System.IO.SeekOrigin.Current);
                        }
                    }
                    throw new SocketException();
                }
                catch
                {
                    AfterClose();
                }
            }));
            thread.Start();
        }

        // A read may return only part of a frame: read on until it is whole or the stream ends.
        private static async Task<int> ReadFullyAsync(NetworkStream stream, byte[] buf, int count)
        {
            var size = 0;
            int read;
            while (size < count && (read = await stream.ReadAsync(buf, size, count - size)) != 0)
                size += read;
            return size;
        }

        public async Task SendPacket(OutPacket oPacket)
        {
            var buf = oPacket.ToArray();
            var stream = client.GetStream();
            // The prefix is written in clear before the body is encrypted; Encrypt keeps the
            // length, so the prefix stays right.
            await stream.WriteAsync(BitConverter.GetBytes((ushort)(2 + buf.Length)), 0, 2);
            if (ServerKey1.HasValue)
            {
                // Encrypts in place and then advances ServerKey1, so sends must not overlap or the
                // key falls out of step with the receiver.
                Cipher.Encrypt(ServerKey1.Value, buf);
                ServerKey1 = Cipher.InnoHash(ServerKey1.Value);
            }
            await stream.WriteAsync(buf, 0, buf.Length);
            await stream.FlushAsync();
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Disposing releases the TcpClient; the flag makes later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    client.Dispose();
                }
                Host = null;
                Port = 0;
                ServerType = 0;

                disposedValue = true;
            }
        }
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
