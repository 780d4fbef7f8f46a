/*
 * Immutable pair of an invoke ID and a fieldbus frame string, both set once by the internal
 * constructor.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
   class TempTransactionRequest
   {
      public string InvokeID { get; }
      public string FieldbusFrame { get; }
      internal TempTransactionRequest(string stInvokeID, string stFieldbusFrame)
      {
         InvokeID = stInvokeID;
         FieldbusFrame = stFieldbusFrame;
      }
   }
}
