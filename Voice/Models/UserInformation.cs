using System.Collections.Generic;
using System.IO;

namespace Voice.Models
{
    /// <summary>The photos a user is about to upload (avatar, skill screenshots).</summary>
    public class UserInformation
    {
        public int Id { get; set; }
        public List<UserPhoto> UserPhotos { get; set; }
    }

    /// <summary>One photo to upload: its file name and content.</summary>
    public class UserPhoto
    {
        public string Path { get; set; }
        public int PlantId { get; set; }
        public Stream FileStream { get; set; }
    }
}
