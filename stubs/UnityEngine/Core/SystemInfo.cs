// Stand-in for Unity's UnityEngine.SystemInfo: fixed values describing a plain desktop machine.
using System;

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public enum OperatingSystemFamily
    {
        Other = 0,
        MacOSX = 1,
        Windows = 2,
        Linux = 3
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        /// <summary>
        /// A fixed string in this stub, unlike Unity, which gives an identifier for the actual
        /// device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        /// <summary>
        /// Always Linux in this stub, even when operatingSystem names another system; Unity reports
        /// the family of the running system.
        /// </summary>
        public static OperatingSystemFamily operatingSystemFamily { get { return OperatingSystemFamily.Linux; } }
        public static string processorType { get { return "stand-in CPU"; } }
        public static int processorFrequency { get { return 2000; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return 8192; } }
        public static string graphicsDeviceName { get { return "stand-in GPU"; } }
        public static string graphicsDeviceVendor { get { return "stand-in"; } }
        public static string graphicsDeviceVersion { get { return "none"; } }
        public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType { get { return UnityEngine.Rendering.GraphicsDeviceType.Null; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static int maxTextureSize { get { return 8192; } }
    }
}

namespace UnityEngine.Rendering
{
    // Kept with SystemInfo, its only user here.
    public enum GraphicsDeviceType
    {
        OpenGL2 = 0,
        Direct3D9 = 1,
        Direct3D11 = 2,
        Null = 4,
        OpenGLES2 = 8,
        OpenGLES3 = 11,
        Metal = 16,
        OpenGLCore = 17,
        Direct3D12 = 18,
        Vulkan = 21
    }
}
