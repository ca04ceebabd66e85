/*
 * Declares managed views of native string and vector layouts, plus copy hooks. Each hook either
 * forwards to a Module1 helper or does nothing. Both vector types hold a first-element pointer
 * with size and capacity fields.
 */
namespace std
{
    /// <summary>
    /// The layout is sequential with an explicit total size, so the struct takes more bytes than
    /// its two fields need. Only m_Text and m_Length are reachable from managed code.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28)]
    internal struct StdString
    {
        public unsafe sbyte*    m_Text;
        public uint             m_Length;

        /// <summary>
        /// Copy and release are handed to Module1 helpers rather than done field by field, so the
        /// text buffer is managed by those helpers.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyFrom(StdString* target, StdString* source)
        {
            Module1.AssignStdString(target, source);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Release(StdString* target)
        {
            Module1.DestroyStdString(target);
        }
    }

    /// <summary>
    /// Same shape as StdResultVector, but the elements are typed as DiscoveredDevice.
    /// </summary>
    internal struct StdDeviceVector
    {
        public unsafe DiscoveredDevice* m_First;
        public uint                     m_Size;
        public uint                     m_Capacity;
    }

    internal struct StdResultVector
    {
        public unsafe Result*           m_First;
        public uint                     m_Size;
        public uint                     m_Capacity;
    }

    internal struct NativeCopyable
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyFrom(NativeCopyable* target, NativeCopyable* source)
        {
            Module1.AssignStdBlock(target, source);
        }
    }

    internal struct NativeHandle
    {
        /// <summary>
        /// Copying a NativeHandle, NativeTrivial or NativeEmpty does nothing. Only NativeCopyable
        /// and NativeDeleter forward to a Module1 assign call.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyFrom(NativeHandle* target, NativeHandle* source)
        {
        }
    }

    internal struct NativeTrivial
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyFrom(NativeTrivial* target, NativeTrivial* source)
        {
        }
    }

    internal struct NativeDeleter
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyFrom(NativeDeleter* target, NativeDeleter* source)
        {
            Module1.AssignStdBuffer(target, source);
        }
    }

    internal struct NativeEmpty
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyFrom(NativeEmpty* target, NativeEmpty* source)
        {
        }
    }
}
