/*
 * Reads and writes a camera's shared state through two named memory-mapped files whose names end
 * in Id: a control block laid out as RALTEMEXData and an array of FrameData slots. Each mapping
 * and its view open lazily on first use, so Id must be set before any member touches them. Close
 * disposes both and clears the fields, so the next access opens them again. Every access pins the
 * view, casts the raw pointer to the struct and releases the pin in finally, so the C# layouts
 * must match what the other process writes.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using CLI;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;

namespace RALTEMEX
{
  internal class MMFAccessor
  {
    public string Id { get; set; }

    public int SaveImageStatus
    {
      get
      {
        unsafe
        {
          byte* ptr = null;

          try
          {
            MMFDataView.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
            return ((RALTEMEXData*)ptr)->save_image_info.error_status;
          }
          finally
          {
            // Releases only if AcquirePointer set the pointer, because a failed acquire leaves it
            // null.
            if ((IntPtr)ptr != IntPtr.Zero)
            {
              MMFDataView.SafeMemoryMappedViewHandle.ReleasePointer();
            }
          }
        }
      }
    }

    public bool ShouldPutErrorMessage
    {
      get
      {
        var result = false;
        unsafe
        {
          byte* ptr = null;

          try
          {
            MMFDataView.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
            // Any value other than 1 reads as false; the setter writes 1 or 0.
            result = ((RALTEMEXData*)ptr)->should_put_error_message == 1;
          }
          finally
          {
            if ((IntPtr)ptr != IntPtr.Zero)
            {
              MMFDataView.SafeMemoryMappedViewHandle.ReleasePointer();
            }
          }
        }

        return result;
      }

      set
      {
        unsafe
        {
          byte* ptr = null;

          try
          {
            MMFDataView.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
            ((RALTEMEXData*)ptr)->should_put_error_message = System.Convert.ToInt32(value);
          }
          finally
          {
            if ((IntPtr)ptr != IntPtr.Zero)
            {
              MMFDataView.SafeMemoryMappedViewHandle.ReleasePointer();
            }
          }
        }
      }
    }

    public int Status
    {
      get
      {
        unsafe
        {
          byte* ptr = null;

          try
          {
            MMFDataView.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
            return ((RALTEMEXData*)ptr)->status;
          }
          finally
          {
            if ((IntPtr)ptr != IntPtr.Zero)
            {
              MMFDataView.SafeMemoryMappedViewHandle.ReleasePointer();
            }
          }
        }
      }
    }

    private MemoryMappedFile MMFData
    {
      get
      {
        if (mmf_data_ == null)
        {
          // OpenExisting throws if no mapping with this name exists yet, so the other side must
          // create it first.
          mmf_data_ = MemoryMappedFile.OpenExisting("RALTEMEX_DATA_MMF_" + Id);
        }

        return mmf_data_;
      }
    }
    private MemoryMappedViewAccessor MMFDataView
    {
      get
      {
        if (mmf_data_view_ == null)
        {
          mmf_data_view_ = MMFData?.CreateViewAccessor();
        }

        return mmf_data_view_;
      }
    }
    private MemoryMappedFile MMFFrame
    {
      get
      {
        if (mmf_frame_ == null)
        {
          mmf_frame_ = MemoryMappedFile.OpenExisting("RALTEMEX_FRAME_MMF_" + Id);
        }

        return mmf_frame_;
      }
    }
    /// <summary>
    /// The view spans the whole mapping, which GetFrameImageSource relies on to reach any slot.
    /// </summary>
    private MemoryMappedViewAccessor MMFFrameView
    {
      get
      {
        if (mmf_frame_view_ == null)
        {
          mmf_frame_view_ = MMFFrame.CreateViewAccessor();
        }

        return mmf_frame_view_;
      }
    }

    MemoryMappedFile mmf_data_;
    MemoryMappedFile mmf_frame_;
    MemoryMappedViewAccessor mmf_data_view_;
    MemoryMappedViewAccessor mmf_frame_view_;

    /// <summary>
    /// Views are disposed before their mappings. Clearing the fields lets the lazy getters reopen
    /// them, for example after Id changes.
    /// </summary>
    public void Close()
    {
      mmf_data_view_?.Dispose();
      mmf_data_?.Dispose();
      mmf_frame_view_?.Dispose();
      mmf_frame_?.Dispose();

      mmf_data_ = null;
      mmf_data_view_ = null;
      mmf_frame_ = null;
      mmf_frame_view_ = null;
    }

    public void GetFrameInfo(out FrameInfo info)
    {
      unsafe
      {
        byte* ptr = null;

        try
        {
          MMFDataView.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
          // Assignment copies the struct out, so the caller holds a snapshot that later writes by
          // the other side do not change.
          info = ((RALTEMEXData*)ptr)->frame_info;
        }
        finally
        {
          if ((System.IntPtr)ptr != System.IntPtr.Zero)
          {
            MMFDataView.SafeMemoryMappedViewHandle.ReleasePointer();
          }
        }
      }
    }

    public void GetPropertyData(out PropertyData property)
    {
      unsafe
      {
        byte* ptr = null;

        try
        {
          MMFDataView.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
          property = ((RALTEMEXData*)ptr)->property_data;
        }
        finally
        {
          if ((System.IntPtr)ptr != System.IntPtr.Zero)
          {
            MMFDataView.SafeMemoryMappedViewHandle.ReleasePointer();
          }
        }
      }
    }
      /// <summary>
      /// Text fields are fixed 256-byte UTF-8 buffers ended by a NUL byte, read and written through
      /// AccessData.
      /// </summary>
      public string ErrorMessage
    {
      get { unsafe { return AccessData(data => ReadString(data->error_message)); } }
      set { unsafe { AccessData(data => WriteString(data->error_message, value)); } }
    }

    public string RecordingErrorMessage
    {
      get { unsafe { return AccessData(data => ReadString(data->recording_info.error_message)); } }
    }

    public string SaveImageErrorMessage
    {
      get { unsafe { return AccessData(data => ReadString(data->save_image_info.error_message)); } }
    }

    public void GetOneshotImageSource(int width, int height, ref WriteableBitmap bitmap)
    {
      // The ref parameter is copied to a local because a lambda cannot capture a ref parameter.
      var target = bitmap;
      unsafe
      {
        AccessData(data => CopyPixels(target, width, height, (IntPtr)data->oneshot_data.buffer, data->oneshot_data.size, data->oneshot_data.stride));
      }
    }

    public void GetFrameImageSource(int width, int height, int index, ref WriteableBitmap bitmap)
    {
      unsafe
      {
        byte* ptr = null;

        try
        {
          MMFFrameView.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
          // Pointer arithmetic steps by sizeof(FrameData), so index 2 starts two whole slots past
          // the start of the view.
          var frame = (FrameData*)ptr + index;
          // The region is clipped to the smaller of the requested and stored sizes: a 1920x1080
          // request over a 1280x720 frame writes 1280x720.
          bitmap.WritePixels(new Int32Rect(0, 0, Math.Min(width, frame->width), Math.Min(height, frame->height)), (IntPtr)frame->buffer, frame->size, frame->stride);
        }
        finally
        {
          if ((IntPtr)ptr != IntPtr.Zero)
          {
            MMFFrameView.SafeMemoryMappedViewHandle.ReleasePointer();
          }
        }
      }
    }

    /// <summary>
    /// Returns size only so that it fits the value-returning DataAccess shape used by AccessData.
    /// </summary>
    private static int CopyPixels(WriteableBitmap bitmap, int width, int height, IntPtr buffer, int size, int stride)
    {
      bitmap.WritePixels(new Int32Rect(0, 0, width, height), buffer, size, stride);
      return size;
    }

    private unsafe delegate T DataAccess<T>(RALTEMEXData* data);

    /// <summary>
    /// Shared pin, cast and release helper. The delegate runs while the pointer is held and must
    /// not keep the pointer afterwards.
    /// </summary>
    private unsafe T AccessData<T>(DataAccess<T> access)
    {
      byte* ptr = null;

      try
      {
        MMFDataView.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
        return access((RALTEMEXData*)ptr);
      }
      finally
      {
        if ((IntPtr)ptr != IntPtr.Zero)
        {
          MMFDataView.SafeMemoryMappedViewHandle.ReleasePointer();
        }
      }
    }

    private static unsafe string ReadString(byte* text)
    {
      int length = 0;
      // Stops at the first NUL or after 256 bytes, so a buffer with no NUL yields all 256 bytes.
      while (length < 256 && text[length] != 0)
      {
        length++;
      }

      return Encoding.UTF8.GetString(text, length);
    }

    private static unsafe string WriteString(byte* text, string value)
    {
      var bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
      // At most 255 bytes are copied so the terminator fits: a 300-byte value keeps 255 bytes and
      // gets its NUL at text[255]. A null value writes an empty string.
      int length = Math.Min(bytes.Length, 255);
      Marshal.Copy(bytes, 0, (IntPtr)text, length);
      text[length] = 0;
      // Returns the input so that the setter can go through the generic AccessData.
      return value;
    }
  }
}
