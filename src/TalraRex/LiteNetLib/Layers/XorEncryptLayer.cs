/*
 * Scrambles packets by XORing each payload byte with a repeating key; XOR undoes itself, so
 * inbound and outbound run the same loop and a peer with the same key restores the data.
 */
using System;
using System.Net;
using System.Text;

namespace TalraRex.LiteNetLib.Layers
{
    public class XorEncryptLayer : PacketLayerBase
    {
        private byte[] _byteKey;

        /// <summary>
        /// Passes 0 because XOR leaves the packet length unchanged.
        /// </summary>
        public XorEncryptLayer() : base(0)
        {
        }

        public XorEncryptLayer(byte[] key) : this()
        {
            SetKey(key);
        }

        public XorEncryptLayer(string key) : this()
        {
            SetKey(key);
        }

        public void SetKey(string key)
        {
            // Always allocates a new array from the string's UTF-8 bytes.
            _byteKey = Encoding.UTF8.GetBytes(key);
        }

        public void SetKey(byte[] key)
        {
            // Reuses the current array when the lengths match; either way the key is copied, so
            // later changes to the caller's array do not affect it.
            if (_byteKey == null || _byteKey.Length != key.Length)
            {
                _byteKey = new byte[key.Length];
            }
            Buffer.BlockCopy(key, 0, _byteKey, 0, key.Length);
        }

        public override void ProcessInboundPacket(IPEndPoint endPoint, ref byte[] data, ref int offset, ref int length)
        {
            // if key not set - do nothing
            if (_byteKey == null)
                return;
            var end = offset + length;
            for(var i = offset; i < end; i++)
            {
                // The key index restarts at the payload start: with a 3-byte key, payload bytes
                // 0–3 use key bytes 0, 1, 2, 0.
                data[i] ^= _byteKey[(i - offset) % _byteKey.Length];
            }
        }

        public override void ProcessOutBoundPacket(IPEndPoint endPoint, ref byte[] data, ref int offset, ref int length)
        {
            // if key not set - do nothing
            if (_byteKey == null)
                return;
            var end = offset + length;
            for (var i = offset; i < end; i++)
            {
                data[i] ^= _byteKey[(i - offset) % _byteKey.Length];
            }
        }
    }
}
