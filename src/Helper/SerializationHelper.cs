/*
 * Writes an object to a file and reads one back with BinaryFormatter, closing the stream in both
 * methods whether or not the call succeeded.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Swapswatch.Main.Helper
{
    public class SerializationHelper
    {
        /// <summary>
        /// FileMode.Create replaces any existing file. It returns true on success; an IOException
        /// gives false unless DEBUG is on, in which case it is rethrown, and other exceptions
        /// propagate.
        /// </summary>
        public static bool SerializeObject(string filename, ISerializable objectToSerialize)
        {
            Stream stream = null;
            try
            {
                stream = File.Open(filename, FileMode.Create);
                BinaryFormatter bFormatter = new BinaryFormatter();
                bFormatter.Serialize(stream, objectToSerialize);
                return true;
            }
            catch (System.IO.IOException e)
            {
                if (Constants.DEBUG) throw e;
            }
            finally
            {
                try
                {
                    // Errors from Close are swallowed so they cannot replace the result or an
                    // exception already in flight.
                    if (stream != null) stream.Close();
                }
                catch { } // silent
            }

            return false;
        }

        public static ISerializable DeserializeObject(string filename)
        {
            Stream stream = null;
            try
            {
                stream = File.Open(filename, FileMode.Open);
                BinaryFormatter bFormatter = new BinaryFormatter();
                // The cast throws InvalidCastException if the stored object does not implement
                // ISerializable; every failure reaches the caller.
                ISerializable result = (ISerializable)bFormatter.Deserialize(stream);
                return result;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                try
                {
                    if (stream != null) stream.Close();
                }
                catch { } // silent
            }
        }
    }
}
