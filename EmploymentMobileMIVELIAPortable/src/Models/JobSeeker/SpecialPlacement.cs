/*
 * Holds a placement description and its start date, with IntegrityControlNumberJCS and
 * SequenceNumberJCS as long values.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable.Models.JobSeeker
{
	public class SpecialPlacement
	{
		public long IntegrityControlNumberJCS { get; set; }

		public long SequenceNumberJCS { get; set; }

		public string Placement { get; set; }

		public DateTime StartDate { get; set; }
	}
}
