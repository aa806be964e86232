/*
 * Carries newline-terminated UTF-8 text commands to and from a local process over two one-way
 * named pipes named after Id: writes go to RALTEMEX_IN_ and reads come from RALTEMEX_OUT_. Connect
 * must run first. ReadCommandAsync is then called repeatedly; it splits incoming data into lines
 * and raises RecieveEvent for each, while partial text waits in result_ for the next read.
 */
using System;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CLI;

namespace RALTEMEX
{
  internal class NamedPipeClient
  {
    public delegate Task Recieve(string recieve);

    public event Recieve RecieveEvent;

    private NamedPipeClientStream pipe_in_;
    private NamedPipeClientStream pipe_out_;
    private string result_ = string.Empty;

    public string Id { get; set; }
    public bool IsConnected
    {
      get
      {
        return pipe_in_ != null && pipe_in_.IsConnected 
          && pipe_out_ != null && pipe_out_.IsConnected;
      }
    }

    public void Close()
    {
      pipe_in_?.Close();
      pipe_out_?.Close();
      pipe_in_ = null;
      pipe_out_ = null;
    }

    public void Connect()
    {
      // Drops any earlier streams. Each pipe then waits up to 1000 ms and throws TimeoutException
      // if no server is listening.
      Close();

      pipe_out_ = new NamedPipeClientStream(
        ".",
        "RALTEMEX_IN_" + Id,
        PipeDirection.Out,
        PipeOptions.Asynchronous);

      pipe_out_.Connect(1000);
      pipe_out_.ReadMode = PipeTransmissionMode.Byte;

      pipe_in_ = new NamedPipeClientStream(
       ".",
       "RALTEMEX_OUT_" + Id,
        PipeDirection.In,
        PipeOptions.Asynchronous);

      pipe_in_.Connect(1000);
    }
    public async Task<bool> ReadCommandAsync(CancellationToken cancel)
    {
      if (IsConnected)
      {
        var buffer = new byte[1024];
        var size = await pipe_in_.ReadAsync(buffer, 0, buffer.Length, cancel);

        // Zero bytes means the other end closed the pipe. When not connected, the method still
        // returns true.
        if (size == 0)
        {
          return false;
        }

        result_ += System.Text.Encoding.UTF8.GetString(buffer, 0, size);

        while(true)
        {
          var index_of_new_line = result_.IndexOf('\n');

          if (index_of_new_line < 0)
          {
            break;
          }

          // Each line keeps its terminator: with A\r\nB buffered, handlers get A\r\n and B stays
          // for the next read. The handler's Task is not awaited.
          RecieveEvent?.Invoke(result_.Substring(0, index_of_new_line + 1));

          result_ = result_.Substring(index_of_new_line + 1);
        }
      }

      return true;
    }

    public void SendCommand(string command)
    {
      if (IsConnected)
      {
        var buffer = System.Text.Encoding.UTF8.GetBytes(command + "\r\n");

        pipe_out_.Write(buffer, 0, buffer.Length);
        pipe_out_.Flush();
        // Blocks until the server has read every written byte.
        pipe_out_.WaitForPipeDrain();
      }
    }

    public async Task SendCommandAsync(string command)
    {
      if (IsConnected)
      {
        var buffer = System.Text.Encoding.UTF8.GetBytes(command + "\r\n");
        await pipe_out_.WriteAsync(buffer, 0, buffer.Length);
        await pipe_out_.FlushAsync();
        pipe_out_.WaitForPipeDrain();
      }
    }
  }
}
