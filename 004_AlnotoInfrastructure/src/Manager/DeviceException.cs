/*
 * Exception that carries an int result code in Result, with or without a message.
 */
using System;

namespace Alnoto.Infrastructure.Manager
{
    public class DeviceException : Exception
    {
        public int Result { get; set; }

        public DeviceException (int result)
        {
            Result = result;
        }

        public DeviceException(int result, string message): base(message)
        {
            Result = result;
        }
    }
}
