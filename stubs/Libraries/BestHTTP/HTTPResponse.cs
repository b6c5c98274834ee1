// Stands in for BestHTTP's response (BestHTTP.HTTPResponse): the status code, the reason phrase and
// the body of an answered request, as bytes, as UTF-8 text or as a texture. Nothing is drawn here,
// so the texture has the PNG or JPEG image's size and its pixels are not decoded; a body that is
// neither gives no texture.
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private string dataAsText;
        private Texture2D dataAsTexture;

        internal HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }

        public int StatusCode { get; private set; }

        public string Message { get; private set; }

        public byte[] Data { get; private set; }

        public string DataAsText
        {
            get
            {
                if (dataAsText == null && Data != null)
                {
                    dataAsText = Encoding.UTF8.GetString(Data);
                }

                return dataAsText;
            }
        }

        public Texture2D DataAsTexture2D
        {
            get
            {
                int width;
                int height;
                if (dataAsTexture == null && Data != null && ImageSize(Data, out width, out height))
                {
                    dataAsTexture = new Texture2D(width, height);
                }

                return dataAsTexture;
            }
        }

        /// <summary>Reads the size from a PNG header or a JPEG frame header.</summary>
        private static bool ImageSize(byte[] d, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = BigEndian(d, 16, 4);
                height = BigEndian(d, 20, 4);
                return width > 0 && height > 0;
            }

            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return false;
            }

            int pos = 2;
            while (pos + 9 < d.Length && d[pos] == 0xFF)
            {
                byte marker = d[pos + 1];
                bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (frame)
                {
                    height = BigEndian(d, pos + 5, 2);
                    width = BigEndian(d, pos + 7, 2);
                    return width > 0 && height > 0;
                }

                pos += marker == 0xFF ? 1 : 2 + BigEndian(d, pos + 2, 2);
            }

            return false;
        }

        private static int BigEndian(byte[] d, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | d[offset + i];
            }

            return value;
        }
    }
}
