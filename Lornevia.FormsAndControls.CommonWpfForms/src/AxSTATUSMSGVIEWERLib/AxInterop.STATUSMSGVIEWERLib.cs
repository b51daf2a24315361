/*
 * Wraps a COM ActiveX status message viewer in a Windows Forms AxHost so managed forms can host it
 * and use its properties and methods through typed members. The host creates the control from the
 * class ID given to the base constructor, then calls AttachInterfaces, which stores the control's
 * IStatusMessageViewer interface in the ocx field. Every property accessor and method forwards to
 * that field; while it is null, each throws InvalidActiveXStateException naming the member and
 * whether a get, set or method call was attempted. Callers must therefore wait until the
 * underlying control is attached before touching any member.
 */
namespace AxSTATUSMSGVIEWERLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing.Design;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;

  /// <summary>
  /// The class ID here must match the string passed to the base constructor, since both identify
  /// the same COM class the host instantiates.
  /// </summary>
  [System.Windows.Forms.AxHost.ClsidAttribute("{47b04340-1339-11d3-8204-009027195df1}")]
  [System.ComponentModel.DesignTimeVisible(true)]
  public class AxStatusMessageViewer : System.Windows.Forms.AxHost
  {
      /// <summary>
      /// Holds the control's interface once AttachInterfaces succeeds; it stays null before then or
      /// if the cast fails, and every forwarding member checks it first.
      /// </summary>
      private IStatusMessageViewer ocx = null;
    
    /// <summary>
    /// Passes the same class ID without braces; AxHost uses it to create the ActiveX control.
    /// </summary>
    public AxStatusMessageViewer() : 
            base("47b04340-1339-11d3-8204-009027195df1")
    {
    }
    
    /// <summary>
    /// Hidden keeps the designer from writing this value into serialized form code, so it can only
    /// be set at run time once the control exists; DispId gives the COM dispatch ID of the
    /// property.
    /// </summary>
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(3)]
    public virtual int MessageTypes
    {
      // Getter and setter share the same null check; the exception's invoke kind tells which of
      // the two was attempted.
      get => (ocx != null)?ocx.MessageTypes:throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MessageTypes", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
        set
        {
            if (ocx != null)
                ocx.MessageTypes = value;
            else
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MessageTypes", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
        }
    }
    
    /// <summary>
    /// MessageFilter is the only string property; the value is forwarded unchanged, null included.
    /// </summary>
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(4)]
    public virtual string MessageFilter
    {
      get => (ocx != null)? ocx.MessageFilter : throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MessageFilter", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
        set
        {
            if (ocx != null)
                ocx.MessageFilter = value;
            else
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("MessageFilter", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
        }
    }
    
    /// <summary>
    /// The text colors are plain int values; no conversion from a managed color type happens here,
    /// so callers supply the integer the control expects.
    /// </summary>
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(5)]
    public virtual int NormalTextColor
    {
      get => (ocx != null)? ocx.NormalTextColor : throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("NormalTextColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
        set
        {
            if (ocx != null)
                ocx.NormalTextColor = value;
            else
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("NormalTextColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
        }
    }
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(6)]
    public virtual int AcknowledgedTextColor
    {
      get => (ocx != null)? ocx.AcknowledgedTextColor : throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AcknowledgedTextColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
        set
        {
            if (ocx != null)
                ocx.AcknowledgedTextColor = value;
            else
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AcknowledgedTextColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
        }
    }
    
    /// <summary>
    /// The Show properties are typed int rather than bool and are forwarded without any range
    /// check.
    /// </summary>
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(7)]
    public virtual int ShowDetailedCurrentMessageInfo
    {
      get => (ocx != null)? ocx.ShowDetailedCurrentMessageInfo : throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ShowDetailedCurrentMessageInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
      set
      {
          if (ocx != null)
              ocx.ShowDetailedCurrentMessageInfo = value;
          else
              throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ShowDetailedCurrentMessageInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
      }
    }
    
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(8)]
    public virtual int ShowDeleteButton
    {
      get => (ocx != null)? ocx.ShowDeleteButton : throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ShowDeleteButton", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
        set
        {
            if (ocx != null)
                ocx.ShowDeleteButton = value;
            else
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ShowDeleteButton", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
        }
    }
    
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(9)]
    public virtual int ShowAcknowledgeButton
    {
      get => (ocx != null)? ocx.ShowAcknowledgeButton : throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ShowAcknowledgeButton", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
        set
        {
            if (ocx != null)
                ocx.ShowAcknowledgeButton = value;
            else
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ShowAcknowledgeButton", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
        }
    }
    
    /// <summary>
    /// Methods follow the same pattern as the properties, reporting MethodInvoke as the kind when
    /// the control is not attached.
    /// </summary>
    public virtual void SetDeleteButtonText(string bstrText)
    {
        if (ocx != null)
            ocx.SetDeleteButtonText(bstrText);
        else
            throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetDeleteButtonText", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
    }

    public virtual void SetAcknowledgeButtonText(string bstrText)
    {
        if (ocx != null)
            ocx.SetAcknowledgeButtonText(bstrText);
        else
            throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetAcknowledgeButtonText", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
    }

    /// <summary>
    /// Column index and text go straight to the control; nothing here checks the index against the
    /// count passed to SetColumns.
    /// </summary>
    public virtual void SetColumnHeaderText(int lCol, string bstrText)
    {
        if (ocx != null)
            ocx.SetColumnHeaderText(lCol, bstrText);
        else
            throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetColumnHeaderText", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
    }

    /// <summary>
    /// The four values are forwarded in the same order; buttonFont is an int, not a managed Font.
    /// </summary>
    public virtual void SetButtonInfo(int lButtonHeight, int lButtonWidth, int lButtonSpace, int buttonFont)
    {
        if (ocx != null)
            ocx.SetButtonInfo(lButtonHeight, lButtonWidth, lButtonSpace, buttonFont);
        else
            throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetButtonInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
    }

    public virtual void SetColumns(int lColumns)
    {
        if (ocx != null)
            ocx.SetColumns(lColumns);
        else
            throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetColumns", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
    }

    /// <summary>
    /// Accepts any object and forwards it unchanged; what type the control actually needs is
    /// decided by the IStatusMessageViewer signature.
    /// </summary>
    public virtual void SetMessageLogger(object pIUnkLogger)
    {
        if (ocx != null)
            ocx.SetMessageLogger(pIUnkLogger);
        else
            throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetMessageLogger", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
    }
    
    /// <summary>
    /// AxHost calls this once the ActiveX object exists; GetOcx returns that object and the cast
    /// asks it for IStatusMessageViewer.
    /// </summary>
    protected override void AttachInterfaces()
    {
      // Any exception from the cast is caught and dropped, leaving ocx null, so the problem shows
      // up later as InvalidActiveXStateException from the first member used.
      try 
      {
      ocx = ((IStatusMessageViewer)(this.GetOcx()));
      } 
      catch (Exception)
      {
      }
    }
  }
}
