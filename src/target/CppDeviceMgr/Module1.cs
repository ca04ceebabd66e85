internal static unsafe partial class Module1
{
    /// <summary>
    /// Allocates room for count records but leaves them uninitialised and m_Size at zero; elements
    /// come into use through ResizeDeviceVectorAndReturnElement.
    /// </summary>
    internal static std.StdDeviceVector* ReserveDeviceVector(std.StdDeviceVector* vector, uint count)
    {
        vector->m_First = (DiscoveredDevice*)@new(count * (uint)sizeof(DiscoveredDevice));
        vector->m_Size = 0u;
        vector->m_Capacity = count;
        return vector;
    }

    internal static std.StdResultVector* ReserveResultVector(std.StdResultVector* vector, uint count)
    {
        vector->m_First = (Result*)@new(count * (uint)sizeof(Result));
        vector->m_Size = 0u;
        vector->m_Capacity = count;
        return vector;
    }

    /// <summary>
    /// Nothing here checks index against m_Capacity, so callers must stay below the count given
    /// when reserving and fill elements in order, since m_Size becomes index + 1.
    /// </summary>
    internal static DiscoveredDevice* ResizeDeviceVectorAndReturnElement(std.StdDeviceVector* vector, uint index)
    {
        vector->m_Size = index + 1u;
        return vector->m_First + index;
    }

    internal static Result* ResizeResultVectorAndReturnElement(std.StdResultVector* vector, uint index)
    {
        vector->m_Size = index + 1u;
        return vector->m_First + index;
    }

    internal static Result* ConstructResult(Result* result)
    {
        *result = default(Result);
        return result;
    }

    /// <summary>
    /// Copies m_Length + 1 bytes so the terminating zero comes along, into a new block, so the
    /// target stays readable after the source is destroyed.
    /// </summary>
    internal static void AssignStdString(std.StdString* target, std.StdString* source)
    {
        target->m_Text = (sbyte*)@new(source->m_Length + 1u);
        target->m_Length = source->m_Length;
        System.Buffer.MemoryCopy(source->m_Text, target->m_Text, source->m_Length + 1u, source->m_Length + 1u);
    }

    /// <summary>
    /// Zeroing after delete leaves m_Text null and m_Length zero instead of a pointer to freed
    /// memory.
    /// </summary>
    internal static void DestroyStdString(std.StdString* target)
    {
        delete(target->m_Text);
        *target = default(std.StdString);
    }

    /// <summary>
    /// A plain struct copy: any pointers inside are shared with the source, not duplicated.
    /// </summary>
    internal static void AssignStdBlock(std.NativeCopyable* target, std.NativeCopyable* source)
    {
        *target = *source;
    }

    internal static void AssignStdBuffer(std.NativeDeleter* target, std.NativeDeleter* source)
    {
        *target = *source;
    }
}
