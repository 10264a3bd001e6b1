using System;

namespace PocketOutlook
{
	// Summary:
	//     Wraps a native time zone interface pointer.
	public class TimeZone
	{
		private Application m_application;
		private IntPtr m_pITimeZone;

		/// <summary>
		/// Stores the pointer as passed; rpITimeZone itself is never changed here.
		/// </summary>
		public TimeZone(Application application, ref IntPtr rpITimeZone)
		{
			m_application = application;
			m_pITimeZone = rpITimeZone;
		}
	}
}
