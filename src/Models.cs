using System;
using System.Collections.Generic;

namespace Cheesesquare
{
	/// <summary>
	/// A video of the server's catalogue. Time is in tenths of a second.
	/// </summary>
	public class Video
	{
		public int Id { get; set; }
		public string YouTubeId { get; set; }
		public string Title { get; set; }
		public long ViewCount { get; set; }
		public long Time { get; set; }
		public string Thumb1 { get; set; }
		public DateTime PublishedAt { get; set; }
	}

	public class Category
	{
		public int Id { get; set; }
		public string Title { get; set; }
		public string Thumb { get; set; }
		public List<Video> Videos { get; set; }
	}

	/// <summary>
	/// What is kept between starts: the device's guid and the catalogue with its video count.
	/// </summary>
	public class Config
	{
		public Guid Guid { get; set; }
		public int VideosCount { get; set; }
		public IEnumerable<Category> Categories { get; set; }
	}
}
