using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanleVan.Framework.Extensions;
using LanleVan.Framework.IO;
using UnityEngine;

namespace LanleVan.Framework.JIRA
{
	public class JIRARequest<T> where T : IJIRAResult, new()
	{
		byte[] _postData;
		JIRACredentials _creds;
		IJIRAData _jsonData;
		T _result;
		Dictionary<string, string> _headers;

		public JIRARequest(string url, IJIRAData jiraData, JIRACredentials creds) : this(url, creds)
		{
			_jsonData = jiraData;
			_postData = Encoding.UTF8.GetBytes(_jsonData.AsJson());

			// Content type.
			_headers["Content-Type"] = "application/json";
		}

		public JIRARequest(string url, JIRACredentials creds) 
		{
			Url = url;

			_creds = creds;
			_headers = new Dictionary<string, string>
			{
				{ "Authorization", _creds.HeaderValue },
				{ "Accept", "*/*" },
				{ "Connection", "keep-alive" }
			};
		}
		
		public string Url { get; set; }

		/// <summary>
		/// Get the result of the JIRA request.
		/// 
		/// Note: Will throw a NullReferenceException if the request has not been completed or has not yet been
		/// initiated.
		/// </summary>
		/// <value>The result.</value>
		public T Result
		{
			get 
			{
				if(_result == null)
				{
					throw new System.NullReferenceException("Request has not been intitiated/completed.");
				}

				return _result;
			}
			
			set { _result = value; }
		}
				
		public T Post()
		{
			WWW www = new WWW(Url, _postData, _headers);
			while(!www.isDone && www.error == null);
			CreateResult(www);

			return Result;
		}

		/// <summary>
		/// Same thing as Post, but it doesn't block.
		/// </summary>
		public IEnumerator PostAsCoroutine()
		{
			Debug.Log("Sending JIRA issue...");

			WWW www = new WWW(Url, _postData, _headers);
			yield return www;
			CreateResult(www);
			yield return null;
		}

		void CreateResult(WWW www)
		{
			Result = new T();
			Result.SetWebResult(www);
			Debug.Log("JIRA Request Done:\n\t" + Result.Message);
		}
	}
}
