/*
 * Describes one media entry, built either from a JSON node or from explicit values. The type comes
 * from the JSON "type" field when present, otherwise from file extensions found in the URL.
 * Texture and LocalUrl resolve the URL through the media manager.
 */
using System;
using SimpleJSON;
using System.Linq;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.XPath;


public class MediaInfo
{
	public enum MediaType
	{
		Video,
		Image,
		PDF,
		NotDefine
	}

	public string refURL;
	public string title;
	public string credits;
	public MediaType type;
	public bool forceDownload;

	public MediaInfo(JSONNode pJSON)
	{
		
		{
			refURL = pJSON["url"];
			string t = pJSON["type"];
			// An explicit type wins over the URL. An unknown value such as "audio" gives NotDefine
			// even when the URL ends in ".png".
			if(!string.IsNullOrEmpty(t))
			{
				// Matching ignores case, so "Photo" becomes "photo" and maps to Image.
				switch(t.ToLower())
				{
				case "image":
				case "photo":
				case "texture":
					type = MediaType.Image;
					break;
				case "video":
					type = MediaType.Video;
					break;
				case "pdf":
					type = MediaType.PDF;
					break;
				default:
					type = MediaType.NotDefine;
					break;
				}
			}
			else
			{
				// This is a substring test anywhere in the URL, so "a.png.zip" counts as an image.
				// When type is absent, url must be present or this throws.
				if(refURL.ToLower().Contains(".jpg") || refURL.ToLower().Contains(".jpeg") || refURL.ToLower().Contains(".png") || refURL.ToLower().Contains(".bmp"))
				{
					type = MediaType.Image;
				}
				else if(refURL.ToLower().Contains(".avi") || refURL.ToLower().Contains(".mp4") || refURL.ToLower().Contains(".mpeg")|| refURL.ToLower().Contains(".ogg"))
				{
					type = MediaType.Video;
				}
				else if (refURL.ToLower().Contains(".pdf"))
				{
					type = MediaType.PDF;
				}
				else
				{
					type = MediaType.NotDefine;
				}
			}

			

			title = pJSON["title"];
			credits = pJSON["credits"];

			// A missing "update" field leaves forceDownload false.
			forceDownload = pJSON["update"] != null ? pJSON["update"].AsBool : false;
		}
	}

	/// <summary>
	/// forceDownload stays false with this constructor.
	/// </summary>
	public MediaInfo(string refURL, MediaType type, string title = "", string credits = "")
	{
		this.type = type;
		this.refURL = refURL;
		this.title = title;
		this.credits = credits;
	}

	public Texture2D Texture
	{
		get
		{
			// Non-image entries return null without asking the media manager.
			return type == MediaType.Image ? MediaManager.GetInstance().GetTexture(refURL, FilterMode.Trilinear, TextureWrapMode.Clamp, false) : null;
		}
	}

	public string LocalUrl
	{
		get
		{
			// Calls GetVideo whatever the media type.
			return MediaManager.GetInstance().GetVideo(refURL);
		}
	}
}
