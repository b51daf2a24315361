/*
 * Writes byte buffers tagged with a ping time to an output, and can close file writing or release
 * the output.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  public interface IOutput
  {
    bool WriteBufferToOutput(byte[] buf, ulong pingTime, bool pingListIsEmpty=true);
    void CloseFileWriting();
    void Release();
  }
}
