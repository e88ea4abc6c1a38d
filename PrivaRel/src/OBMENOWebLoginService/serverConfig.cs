using System;
using System.Net;

namespace OBMENOWebLoginService
{
   /// <summary>
   ///  The web login service: an HTTPS listener on the port that SSLEnabler reserves and binds the certificate for
   /// </summary>
   public static class serverConfig
   {
      private static HttpListener listener;

      /// <summary>
      /// Starts listening on https://+:60229/ and answers each request with an empty 200 response until stopped.
      /// </summary>
      public static void startService()
      {
         listener = new HttpListener();
         listener.Prefixes.Add("https://+:60229/");
         listener.Start();
         listener.BeginGetContext(answerRequest, listener);
      }

      /// <summary>
      /// Stops listening, so the port is free again.
      /// </summary>
      public static void stopService()
      {
         listener.Close();
      }

      private static void answerRequest(IAsyncResult result)
      {
         HttpListener current = (HttpListener) result.AsyncState;
         try
         {
            HttpListenerContext context = current.EndGetContext(result);
            current.BeginGetContext(answerRequest, current);
            context.Response.StatusCode = 200;
            context.Response.Close();
         }
         catch (Exception)
         {
         }
      }
   }
}
