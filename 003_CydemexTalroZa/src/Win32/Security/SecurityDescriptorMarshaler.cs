using System;
using System.Runtime.InteropServices;

namespace Cydemex.TalroZa.Win32.Security {
  /// <summary>
  /// Marshals a SecurityDescriptor
  /// </summary>
  public class SecurityDescriptorMarshaler : ICustomMarshaler {
    private SecurityDescriptor SD;

    /// <summary>
    /// Returns an instance of the marshaler.
    /// </summary>
    /// <remarks>
    /// This method is called by the marshaling layer
    /// </remarks>
    public static ICustomMarshaler GetInstance(string data) {
      // A new instance each call, so the stored descriptor is not shared.
      return new SecurityDescriptorMarshaler();
    }

    /// <summary>
    /// Marshals unmanaged to managed (always fails)
    /// </summary>
    public Object MarshalNativeToManaged(IntPtr pNativeData) {
      throw new System.NotSupportedException("Marshaling a security descriptor from unmanged memory is not supported." +
          "Use the static memebers of the SecurityDescriptor class instead.");
    }

    /// <summary>
    /// Returns a pointer to the security descriptor
    /// </summary>
    public IntPtr MarshalManagedToNative(Object ManagedObj) {
      SecurityDescriptor S = (SecurityDescriptor)ManagedObj;
      IntPtr P = IntPtr.Zero;

      if (S != null) {
        // Holds a reference so the descriptor stays reachable while native code uses the returned
        // pointer; the field is replaced on the next call and never cleared.
        SD = S;
        P = S.Ptr;
      }

      // A null descriptor marshals as IntPtr.Zero, a null pointer to native code.
      return P;
    }

    /// <summary>
    /// Clean up managed data (noop)
    /// </summary>
    public void CleanUpManagedData(Object ManagedObj) {
    }

    /// <summary>
    /// Gets native data size (returns -1)
    /// </summary>
    public int GetNativeDataSize() {
      return -1;
    }

    /// <summary>
    /// Clean up native data (noop)
    /// </summary>
    public void CleanUpNativeData(IntPtr pNativeData) {
    }
  }
}
