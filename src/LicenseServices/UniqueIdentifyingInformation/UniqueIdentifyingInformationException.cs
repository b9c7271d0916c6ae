/*
 * Adds no members to Exception. Its three constructors pass an optional message and an optional
 * inner exception straight to the base class.
 */
using System;

namespace LicenseServices.UniqueIdentifyingInformation
{
	public class UniqueIdentifyingInformationException : Exception
	{
		public UniqueIdentifyingInformationException()
		{
		}

		public UniqueIdentifyingInformationException(string message)
			: base(message)
		{
		}

		public UniqueIdentifyingInformationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
