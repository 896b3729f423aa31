// Stand-in for the game's native engine (Iron): the allocation and construction calls that the
// Ixlelia wrappers make on it, done with unmanaged memory. It is not the engine.
using System;
using System.Runtime.InteropServices;

unsafe public static class Native
{
    /// <summary>
    /// Records constructed and not yet released. Construct counts up; Destruct, or the wrapper
    /// itself before Delete, counts down.
    /// </summary>
    public static int LiveObjectCount;

    public static void* New(int bytes)
    {
        return (void*)Marshal.AllocHGlobal(bytes);
    }

    public static T* Construct<T>(T* memory) where T : unmanaged
    {
        *memory = default(T);
        LiveObjectCount++;
        return memory;
    }

    public static T* Construct<T>(T* memory, T* source) where T : unmanaged
    {
        *memory = *source;
        LiveObjectCount++;
        return memory;
    }

    public static void Destruct<T>(T* record) where T : unmanaged
    {
        LiveObjectCount--;
    }

    public static void Delete(void* memory)
    {
        Marshal.FreeHGlobal((IntPtr)memory);
    }
}
