using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using CLI;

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
  }
}
