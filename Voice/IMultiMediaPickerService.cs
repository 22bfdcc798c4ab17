/*
 * Media-picking contract: Init sets a maximum count that defaults to 9, pick calls return lists
 * asynchronously, and events report each picked file and the completed list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Voice
{
    public interface IMultiMediaPickerService
    {
		event Action<MediaFile> OnMediaPicked;
		event Action<IList<MediaFile>> OnMediaPickedCompleted;

		Task<IList<MediaFile>> PickPhotosAsync();
		Task<IList<MediaFile>> PickVideosAsync();
        Task<IList<MediaFile>> PickPhotosAndVideosAsync();

		void Clean();

        void NewCreate();

		void Init(int media_max_count = 9);
	}
}
