/*
 * Sends push notifications to a device's channel URI by HTTP POST: toast and tile messages as XML,
 * raw messages as bytes from the caller. Each method creates its own WebClient, sets a fresh
 * X-MessageID and a class header, and starts an async upload that returns at once. The outcome
 * arrives later through CompletedAction as the X-NotificationStatus, X-SubscriptionStatus and
 * X-DeviceConnectionStatus response headers. Any failure, whether thrown while setting up or
 * reported by the request, is passed as three empty strings, and CompletedAction may be null in
 * every method.
 */
using System;
using System.Net;

namespace Quadezo.WindowsPhone.Framework
{
  public class PushNotificationSender
  {
    /// <summary>
    /// A null or malformed channel_url makes new Uri throw before any request is sent; the catch
    /// turns that into the empty-string callback.
    /// </summary>
    public static void SendToastNotification(string channel_url, string line1, string line2, Action<string, string, string> CompletedAction)
    {
      try
      {
        // Line text is XML-escaped before it is inserted.
        String toastMessage =
        "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" +
            "            <wp:Notification xmlns:wp=\"WPNotification\">\r\n" +
            "                <wp:Toast>\r\n" +
            "                    <wp:Text1>{0}</wp:Text1>\r\n" +
            "                    <wp:Text2>{1}</wp:Text2>\r\n" +
            "                </wp:Toast>\r\n" +
            "            </wp:Notification>";
        // The template holds no braces other than {0} and {1}, so string.Format fills only the two
        // text slots; for example line1 "A & B" lands in Text1 as "A &amp; B".
        var str = string.Format(toastMessage, HttpUtility.HtmlEncode(line1), HttpUtility.HtmlEncode(line2));

        WebClient sendNotificationRequest = new WebClient();
        sendNotificationRequest.Headers = new WebHeaderCollection();
        sendNotificationRequest.Headers["X-MessageID"] = Guid.NewGuid().ToString();
        sendNotificationRequest.Headers["X-WindowsPhone-Target"] = "toast";
        // Toast requests are marked with target "toast" and class "2"; the tile and raw methods
        // send their own values.
        sendNotificationRequest.Headers["X-NotificationClass"] = "2";

        // The handler is attached before UploadStringAsync starts, so it cannot miss completion,
        // and it reads the response headers from the same captured WebClient.
        sendNotificationRequest.UploadStringCompleted += (a, b) =>
          {
            if (b.Error == null)
            {
              var response = b.Result;
              // The header indexer gives null for a header the service did not return, so on
              // success the callback can receive nulls, while failure always gives empty strings.
              var notificationStatus = sendNotificationRequest.ResponseHeaders["X-NotificationStatus"];
              var subscriptionStatus = sendNotificationRequest.ResponseHeaders["X-SubscriptionStatus"];
              var connectStatus = sendNotificationRequest.ResponseHeaders["X-DeviceConnectionStatus"];
              if (CompletedAction != null)
              {
                CompletedAction(notificationStatus, subscriptionStatus, connectStatus);
              }
            }
            else
            {
              if (CompletedAction != null)
              {
                CompletedAction("", "", "");
              }
            }
          };


        // Returns before the request finishes; CompletedAction runs from the completed event, not
        // from this call.
        sendNotificationRequest.UploadStringAsync(new Uri(channel_url), "POST", str);
      }
      catch (Exception)
      {
        if (CompletedAction != null)
        {
          CompletedAction("", "", "");
        }
      }
    }

    /* 
     * count - to be displayed on the tile. the value must be 0 to 99.
     * title - the appear at the bottom of the tile.
     * image_url - to appear in the tile background. http uri.
     * CompletedAction (notificationStatus, subscriptionStatus, connectStatus);
     */
    public static void SendTileNotification(string channel_url, int count, string title, string image_url = "", Action<string, string, string> CompletedAction = null)
    {
      try
      {
        String toastMessage =
        "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" +
            "            <wp:Notification xmlns:wp=\"WPNotification\">\r\n" +
            "                <wp:Tile>\r\n" +
            "                  <wp:BackgroundImage>{0}</wp:BackgroundImage>\r\n" +
            "                  <wp:Count>{1}</wp:Count>\r\n" +
            "                  <wp:Title>{2}</wp:Title>\r\n" +
            "                </wp:Tile>\r\n" +
            "            </wp:Notification>";
        WebClient sendNotificationRequest = new WebClient();
        // Placeholders fill in order: {0} image_url, {1} count, {2} title, XML-escaped. An empty
        // image_url gives an empty BackgroundImage element.
        var tileNotificationMessage = string.Format(toastMessage, HttpUtility.HtmlEncode(image_url), count, HttpUtility.HtmlEncode(title));
        sendNotificationRequest.Headers = new WebHeaderCollection();
        sendNotificationRequest.Headers["X-MessageID"] = Guid.NewGuid().ToString();
        // Tile requests are marked with target "token" and class "1".
        sendNotificationRequest.Headers["X-WindowsPhone-Target"] = "token";
        sendNotificationRequest.Headers["X-NotificationClass"] = "1";

        // Success and failure are handled as in the toast path: status headers on success, three
        // empty strings on error.
        sendNotificationRequest.UploadStringCompleted += (a, b) =>
        {

          if (b.Error == null)
          {
            var response = b.Result;
            var notificationStatus = sendNotificationRequest.ResponseHeaders["X-NotificationStatus"];
            var subscriptionStatus = sendNotificationRequest.ResponseHeaders["X-SubscriptionStatus"];
            var connectStatus = sendNotificationRequest.ResponseHeaders["X-DeviceConnectionStatus"];

            if (CompletedAction != null)
            {
              CompletedAction(notificationStatus, subscriptionStatus, connectStatus);
            }

          }
          else
          {
            if (CompletedAction != null)
            {
              CompletedAction("", "", "");
            }
          }
        };
        // The body is the filled tile XML, for example count 5 gives <wp:Count>5</wp:Count>.
        sendNotificationRequest.UploadStringAsync(new Uri(channel_url), "POST", tileNotificationMessage);
      }
      catch (Exception)
      {
        if (CompletedAction != null)
        {
          CompletedAction("", "", "");
        }
      }
    }

    /*
     * Binary Data
     */
    public static void SendRawNotification(string channel_url, byte[] data, Action<string, string, string> CompletedAction)
    {
      try
      {


        // Raw sends take two async steps: OpenWriteAsync opens the request stream, the
        // OpenWriteCompleted handler writes the bytes and closes it, and closing raises
        // WriteStreamClosed, where the response headers are read.
        WebClient sendNotificationRequest = new WebClient();
        sendNotificationRequest.Headers = new WebHeaderCollection();
        sendNotificationRequest.Headers["X-MessageID"] = Guid.NewGuid().ToString();
        // Raw requests set no X-WindowsPhone-Target header, only the message id and class "3".
        sendNotificationRequest.Headers["X-NotificationClass"] = "3";
        sendNotificationRequest.OpenWriteCompleted += (a, b) =>
        {
          // If opening the stream failed, the failure is reported instead of reading b.Result.
          if (b.Error != null)
          {
            if (CompletedAction != null)
            {
              CompletedAction("", "", "");
            }
            return;
          }
          // An empty array writes nothing, and the stream is still closed, so the request goes out
          // with an empty body.
          b.Result.Write(data, 0, data.Length);
          b.Result.Flush();
          // Closing the stream ends the request body and leads to WriteStreamClosed; without it
          // the second handler would not run.
          b.Result.Close();
        };
        sendNotificationRequest.WriteStreamClosed += (a, b) =>
        {
          if (b.Error == null)
          {
            var notificationStatus = sendNotificationRequest.ResponseHeaders["X-NotificationStatus"];
            var subscriptionStatus = sendNotificationRequest.ResponseHeaders["X-SubscriptionStatus"];
            var connectStatus = sendNotificationRequest.ResponseHeaders["X-DeviceConnectionStatus"];
            if (CompletedAction != null)
            {
              CompletedAction(notificationStatus, subscriptionStatus, connectStatus);
            }
          }
          else
          {
            if (CompletedAction != null)
            {
              CompletedAction("", "", "");
            }
          }
        };

        // Only opens the stream; writing and status reporting happen in the two handlers above.
        sendNotificationRequest.OpenWriteAsync(new Uri(channel_url), "POST");

      }
      catch (Exception)
      {

        if (CompletedAction != null)
        {
          CompletedAction("", "", "");
        }
      }


    }
  }
}
