/*
 * Exposes a media picker service in two separate ways: Current holds whatever Init stores, and
 * Instance comes from a lazy factory.
 */
using System;
using System.Threading;
using Xamarin.Forms;

namespace Voice
{
	public class MultiMediaPickerService
	{
		/// <summary>
		/// With PublicationOnly, racing first accesses may each run the factory, and the first
		/// result published wins.
		/// </summary>
		static Lazy<IMultiMediaPickerService> Implementation = new Lazy<IMultiMediaPickerService>(() => CreateService(), LazyThreadSafetyMode.PublicationOnly);
		static IMultiMediaPickerService CreateService()
		{
			return null;
		}

		public static IMultiMediaPickerService Instance
		{
			get
			{
				var ret = Implementation.Value;
				// Instance throws NotImplementedException when the factory yields null.
				if (ret == null)
				{
					throw new NotImplementedException();
				}

				return ret;
			}
		}

		static IMultiMediaPickerService instance;

		public static IMultiMediaPickerService Current
		{
			get
			{
				return instance;
			}

			private set
			{
				instance = value;
			}
		}

		public static void Init(IMultiMediaPickerService instance)
		{
			MultiMediaPickerService.Current = instance;
		}
	}
}
