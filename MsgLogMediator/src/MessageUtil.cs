/*
 * Converts a host status message into a log-service MessageInfo, adding a fresh unique id, the
 * local time, and the application name and instance id held in AppUtil.
 */
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Zalrozo.MsgLog.Api.Common;
using Zalrozo.MsgLog.Api.Contracts;
using System;

namespace MsgLogMediator
{
  internal static class MessageUtil
  {
    internal static MessageInfo ToMessageInfo(IStatusMessage statusMessage)
    {
      MessageInfo messageInfo = new MessageInfo();
      messageInfo.UniqueId = Guid.NewGuid();
      messageInfo.Time = DateTime.Now;
      // This is null until AppUtil.Initialize sets it.
      messageInfo.Application = AppUtil.ApplicationName;
      messageInfo.Source = statusMessage.Source;
      messageInfo.Text = statusMessage.MessageText;
      messageInfo.MessageType = (MessageType) statusMessage.Type;
      messageInfo.MessageIdentifier = MessageUtil.GetMessageIdentifier(statusMessage);
      messageInfo.SequenceNo = statusMessage.ID;
      messageInfo.ApplicationRunningInstanceId = AppUtil.InstanceGuid;
      return messageInfo;
    }

    internal static string GetMessageIdentifier(IStatusMessage message)
    {
      // Only IStatusMessage3 carries an identifier; other messages get an empty string.
      return message is IStatusMessage3 statusMessage3 ? statusMessage3.MsgIdentifier : string.Empty;
    }
  }
}
