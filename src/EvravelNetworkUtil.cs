/*
 * Builds asset query URLs from a TelvarelAsset and fetches them in three ways. LoadAssets uses
 * UnityWebRequest and delivers a parsed response through a callback. DownloadString uses RestSharp
 * inside a coroutine and delivers the raw text. TryGetHeader issues a blocking HttpWebRequest to
 * read response headers.
 */
using System.Collections;
using System.Net;
using TalbevikCor.Network;
using RestSharp;
using UnityEngine;
using UnityEngine.Networking;
using Vision.Assets;
using Method = RestSharp.Method;

public class EvravelNetworkUtil
{
	internal EvravelNetworkTask FetchAssets(TelvarelAsset asset, QueryInfo qinfo)
	{
		EvravelNetworkTask cTask = new EvravelNetworkTask();

		asset.GetAssetsQuery(qinfo);

		return cTask;
	}


	public EvravelNetworkTask CreateTask()
	{
		return null;
	}

	public static bool TryGetHeader(string url, out WebHeaderCollection header)
	{
		header = null;

		var request = WebRequest.Create(url) as HttpWebRequest;
		request.Method = "GET";
		request.AllowReadStreamBuffering = false;
		// Both timeouts are in milliseconds, so the probe gives up after one second.
		request.Timeout = 1000;
		request.ReadWriteTimeout = 1000;
		request.Headers.Add("Accept-Encoding", "gzip, deflate");
		request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
		try
		{
			using (var response = (HttpWebResponse) request.GetResponse())
			{
				header = response.Headers;
				return true;
			}
		}
		catch (WebException ex)
		{
			// An HTTP error status still carries headers, so it counts as success here; other
			// failures return false with header null.
			if (ex.Status == WebExceptionStatus.ProtocolError)
				if (ex.Response is HttpWebResponse errorResponse)
				{
					header = errorResponse.Headers;

					return true;
				}

			return false;
		}
	}

	public static WebHeaderCollection GetHeader(string url)
	{
		if (TryGetHeader(url, out var header))
			return header;

		return null;
	}

	internal static string LoadAssetsManual(TelvarelAsset host, QueryInfo queryinf)
	{

		return host.GetAssetsQuery(queryinf);
	}

	internal static void LoadAssets<T>(TelvarelAsset host, QueryInfo queryinf, System.Action<T> onResponse)
		where T : TelvarelResponse, new()
	{
		string ep = host.GetAssetsQuery(queryinf);
		var requestAsset = new UnityWebRequest(ep);
		requestAsset.downloadHandler = new DownloadHandlerBuffer();

		requestAsset.SendWebRequest().completed += _ao =>
		{
			string json = string.Empty;
			T response = null;
			// A transport error is reported as a new T whose msg carries the error text, so
			// onResponse still receives a non-null object.
			if (string.IsNullOrEmpty(requestAsset.error) == false)
			{
				onResponse(new T
				{
					msg = "UNITY_REQ_ERR " + requestAsset.error
				});
				return;
			}

			try
			{
				json = requestAsset.downloadHandler.text;
				// A parse failure logs the raw text and target type, then reports a new T whose
				// msg carries the exception message.
				response = VisionHelper.ToObject<T>(json);
			}
			catch (System.Exception exp)
			{
				Debug.LogError(json);
				Debug.LogError(typeof(T).FullName);
				onResponse(new T
				{
					msg = "JSON_EXP:" + exp.Message
				});
				return;
			}

			onResponse(response);
		};
	}

	internal static IEnumerator DownloadString(string url, System.Action<bool, string> callback)
	{
		RestClient client = new RestClient();


		var request = new RestRequest(url, Method.Get);


		
		var responseTsk = client.ExecuteAsync(request);
		// The task is polled once per frame, so the coroutine finishes only after the request has
		// completed.
		while (responseTsk.IsCompleted == false)
		{
			yield return new WaitForEndOfFrame();
		}

		try
		{
			var json = responseTsk.Result.Content;
			// Success requires that the task neither faulted nor was cancelled. Reading Result on
			// a faulted task throws, which the catch below reports as false with the exception
			// message.
			callback(responseTsk.IsFaulted==false&&responseTsk.IsCanceled==false,json);
		}
		catch (System.Exception e)
		{
			callback?.Invoke(false, e?.Message);
		}
	}
}
