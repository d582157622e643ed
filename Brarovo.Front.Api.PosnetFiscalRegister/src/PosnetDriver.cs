using System;
using System.Runtime.InteropServices;
using System.Text;
using Brarovo.Front.Api.PosnetFiscalRegister.Utilities;

namespace Brarovo.Front.Api.PosnetFiscalRegister
{
    /// <summary>
    /// Static P/Invoke wrapper over the native driver. String overloads turn text into
    /// null-terminated bytes in the current Encoding before crossing into native code.
    /// </summary>
    internal class PosnetDriver
    {
        /// <summary>
        /// Every import below binds to this file name, so the DLL must be findable on the process
        /// search path at first call.
        /// </summary>
        private const string DllName = "libposcmbth.dll";
        public const uint PosnetDebugAll = 0xffffffff;
        /// <summary>
        /// Shared by every string overload below. Changing it at runtime affects all later calls,
        /// including text already sent as parameters on other threads.
        /// </summary>
        public static Encoding Encoding { get; set; } = Encoding.GetEncoding("windows-1250");

        /// <summary>
        /// Mirrors the initializer of Encoding above. Only this constant changes if the literal
        /// there changes, so the two can drift apart.
        /// </summary>
        public const string DefaultEncodingName = "windows-1250";

        /// <summary>
        /// Retrieves the library version.
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_GetLibraryVersion", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetLibraryVersion();

        /// <summary>
        /// Create a device handle.
        /// </summary>
        /// <returns>The function returns a global device handle (an IntPtr) if succeded, otherwise it returns IntPtr.Zero.</returns>
        [DllImport(DllName, EntryPoint = "POS_CreateDeviceHandle", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr CreateDeviceHandle(PosnetInterface deviceType);

        /// <summary>
        /// Open a hardware device.
        /// </summary>
        /// <returns>The function returns a local device handle (an IntPtr) if succeded, otherwise it returns IntPtr.Zero.</returns>
        [DllImport(DllName, EntryPoint = "POS_OpenDevice", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr OpenDevice(IntPtr hGlobalDevice);

        /// <summary>
        /// Close a hardware device.
        /// </summary>
        /// <returns>Returns PD_ERR_OK (0) if succeded, otherwise it returns an error code.</returns>
        [DllImport(DllName, EntryPoint = "POS_CloseDevice", CallingConvention = CallingConvention.StdCall)]
        public static extern uint CloseDevice(IntPtr hLocalDevice);

        /// <summary>
        /// Destroys the device handle.
        /// </summary>
        /// <returns>Returns PD_ERR_OK (0) if succeded, otherwise it returns an error code.</returns>
        [DllImport(DllName, EntryPoint = "POS_DestroyDeviceHandle", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DestroyDeviceHandle(IntPtr hGlobalDevice);

        /// <summary>
        /// Function sets a device parameter, for example COM port parameters, etc. It always returns PD_ERR_OK (0).
        /// </summary>
        /// <returns>Returns PD_ERR_OK (0) if succeded, otherwise it returns an error code.</returns>
        [DllImport(DllName, EntryPoint = "POS_SetDeviceParam", CallingConvention = CallingConvention.StdCall)]
        private static extern uint SetDeviceParam(IntPtr hDevice, PosnetSettings paramCode, IntPtr paramValue);

        /// <summary>
        /// Function gets a device parameter, for example COM port parameters, etc. It always returns PD_ERR_OK (0).
        /// </summary>
        /// <returns>Returns PD_ERR_OK (0) if succeded, otherwise it returns an error code.</returns>
        [DllImport(DllName, EntryPoint = "POS_GetDeviceParam", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetDeviceParam(IntPtr hDevice, PosnetSettings paramCode, IntPtr paramValue);

        /// <summary>
        /// Retrieves the last occured error code.
        /// </summary>
        /// <returns>Always return PD_ERR_OK (0).</returns>
        [DllImport(DllName, EntryPoint = "POS_GetError", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetError(IntPtr hLocalDevice);

        /// <summary>
        /// Retrieves a text of the error by its code in specified language.
        /// </summary>
        /// <returns>A pointer to the driver's null-terminated text.</returns>
        [DllImport(DllName, EntryPoint = "POS_GetErrorString", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GetErrorString(uint code, byte[] lang);

        /// <summary>
        /// Sets debugging level into a file driver writes messages on what it is doing.
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_SetDebugLevel", CallingConvention = CallingConvention.StdCall)]
        public static extern void SetDebugLevel(IntPtr hGlobalDevice, uint debugLevel);

        /// <summary>
        /// Sets the debug file name.
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_SetDebugFileName", CallingConvention = CallingConvention.StdCall)]
        private static extern void SetDebugFileName(IntPtr hGlobalDevice, byte[] fileName);

        /// <summary>
        /// Creates a request object.
        /// </summary>
        /// <returns>Function returns IntPtr that should be passed in all requests-related functions.</returns>
        [DllImport(DllName, EntryPoint = "POS_CreateRequest", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr CreateRequest(IntPtr hLocalDevice, byte[] command);

        /// <summary>
        /// Creates a request object with a set of arguments.
        /// </summary>
        /// <returns>Function returns IntPtr that should be passed in all requests-related functions.</returns>
        [DllImport(DllName, EntryPoint = "POS_CreateRequestEx", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr CreateRequestEx(IntPtr hLocalDevice, byte[] command, byte[] parameters);

        /// <summary>
        /// Syncronously performs a request.
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_RequestDevice", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr RequestDevice(IntPtr hRequest);

        /// <summary>
        /// Posts a request. Function to handle request in asynchron mode.
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_PostRequest", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PostRequest(IntPtr hRequest, PosReqmode mode);

        /// <summary>
        /// Cancels a async request.
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_CancelRequest", CallingConvention = CallingConvention.StdCall)]
        public static extern uint CancelRequest(IntPtr hRequest);

        /// <summary>
        /// Destroys a request object.
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_DestroyRequest", CallingConvention = CallingConvention.StdCall)]
        public static extern uint DestroyRequest(IntPtr hRequest);

        /// <summary>
        /// Adds a parameter to a request object.
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_PushRequestParam", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PushRequestParam(IntPtr hRequest, byte[] name, byte[] value);

        /// <summary>
        /// Waits for command completition. History: This function was introduced in Posnet v2.
        /// Note: This function must not be called by main application thread. This must be called from other thread.       
        /// Note: You should hold a lock on the hRequest val while calling to this function for any hCommand val        
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_WaitForRequestCompleted", CallingConvention = CallingConvention.StdCall)]
        public static extern uint WaitForRequestCompleted(IntPtr hRequest, uint timeout);
        
        /// <summary>
        /// Returns a request status.
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_GetRequestStatus", CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetRequestStatus(IntPtr hRequest);

        /// <summary>
        /// Retrieves response values count.
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_GetResponseValueCount", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetResponseValueCount(IntPtr hRequest);

        /// <summary>
        /// Retrieves response values one by one according to their count (see POS_GetResponseValueCount).
        /// </summary>
        [DllImport(DllName, EntryPoint = "POS_PopResponseValue", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PopResponseValue(IntPtr hRequest, byte[] retName, byte[] retVal, uint retValLen);
        
        /// <summary>
        /// Pins the encoded bytes so native code receives a stable address for the duration of the
        /// call only. Native code must not keep the pointer after returning.
        /// </summary>
        public static uint SetDeviceParam(IntPtr hDevice, PosnetSettings paramCode, string paramValue)
        {
            // A default GCHandle is declared outside the try so that finally can reach it.
            GCHandle gcHandle = new GCHandle();
            try
            {
                // Throws on a null paramValue before Alloc, and then Free in finally runs on an
                // unallocated handle.
                gcHandle = GCHandle.Alloc(paramValue.ToNullTerminatedByteArray(Encoding), GCHandleType.Pinned);
                var pointer = gcHandle.AddrOfPinnedObject();
                return SetDeviceParam(hDevice, paramCode, pointer);
            }
            finally
            {
                // Unpins and releases the buffer whether or not the native call throws.
                gcHandle.Free();
            }
        }

        public static void SetDebugFileName(IntPtr hGlobalDevice, string fileName)
        {
            SetDebugFileName(hGlobalDevice, fileName.ToNullTerminatedByteArray(Encoding));
        }

        /// <summary>
        /// Command names pass through the same Encoding as parameters, so non-ASCII characters
        /// become windows-1250 bytes by default.
        /// </summary>
        public static IntPtr CreateRequest(IntPtr hLocalDevice, string command)
        {
            return CreateRequest(hLocalDevice, command.ToNullTerminatedByteArray(Encoding));
        }

        /// <summary>
        /// Both name and value get their own terminating zero byte, as the native side reads C
        /// strings.
        /// </summary>
        public static uint PushRequestParam(IntPtr hRequest, string name, string value)
        {
            return PushRequestParam(hRequest, name.ToNullTerminatedByteArray(Encoding), value.ToNullTerminatedByteArray(Encoding));
        }
    }
}
