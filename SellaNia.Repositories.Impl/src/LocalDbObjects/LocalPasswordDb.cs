/*
 * Stores an email with a password that is held in Realm only as encoded bytes and handed out as a
 * SecureString. The Password getter decodes the stored Array, and the setter fills Array through
 * GetBytes. Both directions use Encoding.Default, so bytes written by the setter decode back to
 * the same characters.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Realms;

namespace SellaNia.Repositories.Impl.LocalDbObjects
{
    public class LocalPasswordDb : RealmObject
    {
        public byte[] Array { get; set; }

        /// <summary>
        /// Realm does not persist this property, so Array is the only stored form. Reading it
        /// before Array is set passes null to GetChars, which throws.
        /// </summary>
        [Ignored]
        public SecureString Password
        {
            get
            {
                SecureString secure = new SecureString();
                char[] chars = Encoding.Default.GetChars(this.Array);
                for (int i = 0; i < chars.Length; i++)
                {
                    secure.AppendChar(chars[i]);
                }
                return secure;
            }

            set
            {
                this.Array = GetBytes(value);
            }
        }

        public string Email { get; set; }

        /// <summary>
        /// Encodes the SecureString's characters through unmanaged memory into a byte array. If enc
        /// is null, Encoding.Default is used.
        /// </summary>
        public static unsafe byte[] GetBytes(SecureString value, Encoding enc = null)
        {
            if (value == null)
            {
                throw new System.Exception("GetBytes (SecureString) object cannot be null.");
            }

            if (enc == null)
            {
                enc = Encoding.Default;
            }

            // This is a worst-case size, so the buffer always fits the output. With UTF-8, 3 chars
            // give (3+1)*3 = 12 bytes, and "abc" actually encodes to count = 3.
            int maxBytes = enc.GetMaxByteCount(value.Length);

            IntPtr unicodePointer = System.IntPtr.Zero;
            IntPtr bytesPointer = System.IntPtr.Zero;

            try
            {
                //manually allocate unmanaged memory of required size
                bytesPointer = Marshal.AllocHGlobal(maxBytes);
                // Copies the characters into unmanaged memory so they can be encoded straight from
                // pointers.
                unicodePointer = Marshal.SecureStringToBSTR(value);

                char* unicodeBytes = (char*)unicodePointer.ToPointer();
                byte* bytes = (byte*)bytesPointer.ToPointer();

                //convert to bytes
                int count = enc.GetBytes(unicodeBytes, value.Length, bytes, maxBytes);

                // Only the count bytes that were actually written are copied out, not the whole
                // maxBytes buffer.
                byte[] result = new byte[count];
                for (int i = 0; i < count; i++)
                {
                    result[i] = *bytes;
                    bytes++;
                }

                return result;
            }
            finally
            {
                // clean up
                if (bytesPointer != System.IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(bytesPointer);
                }

                if (unicodePointer != System.IntPtr.Zero)
                {
                    // Clears the unmanaged copy of the characters before freeing it.
                    Marshal.ZeroFreeBSTR(unicodePointer);
                }
            }
        }
    }
}
