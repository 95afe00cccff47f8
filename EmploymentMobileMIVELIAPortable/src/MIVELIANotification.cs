/*
 * Classifies push message types by code string and produces fake notifications for testing without
 * a server. The Is*Notification checks ignore case and return false for null.
 * SimulatedNotificationToPayload builds a key-value payload shaped like a push message.
 * SimulateNotificationMessages returns a fixed list of five sample messages, one per type, each
 * dated with the current date and tied to the same simulated id. The private constructor leaves
 * the class usable only through its static members.
 */
using System;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.SystemPortable.Helpers;
using Employment.Mobile.SystemPortable.Models;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class MIVELIANotification
    {
        #region Message Type Identifiers

        /// <summary>
        /// This is the payload key that SimulatedNotificationToPayload uses for the simulated id
        /// value.
        /// </summary>
        public const string MIVELIA_ID_KEY = "miveliaId";
        /// <summary>
        /// These type codes are compared ignoring case, so "empmsg" counts as EMP_MSG.
        /// </summary>
        public const string EMP_MSG = "EMPMSG";
		public const string JOB_ALERT_MSG = "JOAMSG";
        public const string TR1_MSG = "TR1MSG";
        public const string TR2_MSG = "TR2MSG";
        public const string TR3_MSG = "TR3MSG";

        /// <summary>
        /// SimulateNotificationMessages puts these short headlines, followed by a newline, in front
        /// of the detailed text.
        /// </summary>
        public const string TR1ShortMessage = @"You have a new message from the Department of Jobs and Small Business about changes to employment services";
        public const string TR2ShortMessage = @"You have a new message from the Department of Jobs and Small Business about changes starting on 1 July 2015";
        public const string TR3ShortMessage = @"You have a new message from the Department of Jobs and Small Business about your provider from 1 July 2015";

		/// <summary>
		/// These detailed bodies serve as the "message" payload value and also follow the short
		/// headline in simulated messages.
		/// </summary>
		public const string TR1_MSG_DETAILED_CONTENT = "This notification is from the Department of Jobs and Small Business. New employment services start on 1 July 2015. Visit jobactive.gov.au/ES2015 or talk to your provider for more information about what these changes mean for you";
		public const string TR2_MSG_DETAILED_CONTENT = "This notification is from the Department of Jobs and Small Business. New employment services start 1 July 2015 and the assistance you are getting will change. Sign in to the Job Seeker JobSearch app to view the letter";
		public const string TR3_MSG_DETAILED_CONTENT = "This notification is from the Department of Jobs and Small Business. A letter telling you who your provider will be from 1 July 2015 is now available on JobSearch. Sign in to the Job Seeker JobSearch app to view the letter";

		#endregion

		public static bool _SIMULATE_NOTIFICATION_ = false;

        /// <summary>
        /// This fixed id goes on every simulated message; its string form is computed once, when
        /// the type loads, for use in payloads.
        /// </summary>
        const long SIM_JID = 2487338809;
        static string SIM_JID_STR = SIM_JID.ToString();

        /// <summary>
        /// The constructor is private, so no instances are created.
        /// </summary>
        MIVELIANotification() { }

        public static bool IsEmpNotification(string messageType)
	    {
		    return messageType != null && messageType.Equals(EMP_MSG, StringComparison.OrdinalIgnoreCase);
	    }

		public static bool IsJobAlertNotification(string messageType)
		{
            return messageType != null && messageType.Equals(JOB_ALERT_MSG, StringComparison.OrdinalIgnoreCase);
		}

	    /// <summary>
	    /// True for any of the three transition codes.
	    /// </summary>
	    public static bool IsTransitionNotification(string messageType)
	    {
	        return messageType != null
                && ( messageType.Equals(TR1_MSG, StringComparison.OrdinalIgnoreCase) ||
                     messageType.Equals(TR2_MSG, StringComparison.OrdinalIgnoreCase) ||
                     messageType.Equals(TR3_MSG, StringComparison.OrdinalIgnoreCase) );
	    }

	    public static bool IsTransition1Notification(string messageType)
	    {
	        return messageType != null && messageType.Equals(TR1_MSG, StringComparison.OrdinalIgnoreCase);
	    }

		public static bool IsTransition2Notification(string messageType)
		{
	        return messageType != null && messageType.Equals(TR2_MSG, StringComparison.OrdinalIgnoreCase);
		}

        public static bool IsTransition3Notification(string messageType)
        {
            return messageType != null && messageType.Equals(TR3_MSG, StringComparison.OrdinalIgnoreCase);
        }

	    /// <summary>
	    /// Builds a push-style payload for a simulated message. The display key is added first, so
	    /// if messageToDisplayKey equals "messageType", "message", "urlToOpen" or MIVELIA_ID_KEY, a
	    /// later Add throws ArgumentException for the duplicate key.
	    /// </summary>
	    public static Dictionary<string, string> SimulatedNotificationToPayload(string messageType, string messageToDisplayKey, string messageToDisplay)
		{
			// Dictionary.Add throws on a repeated key, so each branch below adds only keys not yet
			// present.
			var ret = new Dictionary<string, string>();

			// Key = messageToDisplayKey.  Value = descriptive text for UI to display
	        ret.Add(messageToDisplayKey, messageToDisplay);

	        // The type is stored here as given; the TR1 branch below replaces it.
	        ret.Add("messageType", messageType);

            // able to generate notifications for these types
		    if (IsTransition1Notification(messageType))
		    {
		        // TR1 is delivered as an EMP message
		        ret.Remove("messageType");
	            // The Remove just above is required, because Add on the existing "messageType" key
	            // would throw.
	            ret.Add("messageType", EMP_MSG);

                ret.Add("message", TR1_MSG_DETAILED_CONTENT);
                ret.Add("urlToOpen", "https://" + AppMetaData.Current.JobActiveUrl + "/ES2015/");
		    }
		    else if (IsTransition2Notification(messageType))
		    {
				ret.Add("message", TR2_MSG_DETAILED_CONTENT);
                // TR2, TR3 and job alert payloads carry the simulated id under MIVELIA_ID_KEY;
                // TR1, EMP and unknown types do not.
                ret.Add(MIVELIA_ID_KEY, SIM_JID_STR);
            }
		    else if (IsTransition3Notification(messageType))
		    {
                ret.Add("message", TR3_MSG_DETAILED_CONTENT);
                ret.Add(MIVELIA_ID_KEY, SIM_JID_STR);
		    }
		    else if (IsJobAlertNotification(messageType))
		    {
		        // Job alert and EMP payloads get fixed placeholder text as "message", so
		        // messageToDisplay appears only under its own key.
		        ret.Add("message", "simulated JOA message");
                ret.Add(MIVELIA_ID_KEY, SIM_JID_STR);
            }
		    else if (IsEmpNotification(messageType))
		    {
                ret.Add("urlToOpen", "https://" + AppMetaData.Current.JobActiveUrl + "/ES2015/");
				ret.Add("message", "simulated EMP message");
			}
		    else
		    {
		        // don't know, add whatever was passed in
		        ret.Add("message", messageToDisplay);
		    }

            // For an unknown type, messageToDisplay appears twice: under its own key and under
            // "message". A null messageType also lands in that branch, since every check returns
            // false for null.
            return ret;
		}


        /// <summary>
        /// Returns a new list on each call, in the fixed order TR1, TR3, TR2, EMP, job alert. Only
        /// TR1 and EMP get a URL; the others get an empty string.
        /// </summary>
        public static List<ReturnNotification> SimulateNotificationMessages()
        {
            List<ReturnNotification> notifications = new List<ReturnNotification>();

            // TR 1
            ReturnNotification returnNotification = new ReturnNotification();
            returnNotification.UrlToOpen = "https://" + AppMetaData.Current.JobActiveUrl + "/ES2015";
            returnNotification.MessageDate = DateTimeHelper.CurrentDate;
            // The message text is the headline, a newline, then the detailed content; EMP and job
            // alert use short fixed texts instead.
            returnNotification.Message = TR1ShortMessage + "\n" + TR1_MSG_DETAILED_CONTENT;
            returnNotification.MIVELIA_ID = SIM_JID;
            // MessageType keeps the TR1 code here, unlike the payload builder, which rewrites TR1
            // to EMP_MSG.
            returnNotification.MessageType = TR1_MSG;
            notifications.Add(returnNotification);

            // TR 3
            returnNotification = new ReturnNotification();
            returnNotification.UrlToOpen = string.Empty;
            returnNotification.MessageDate = DateTimeHelper.CurrentDate;
            returnNotification.MIVELIA_ID = SIM_JID;
            returnNotification.Message = TR3ShortMessage + "\n" + TR3_MSG_DETAILED_CONTENT;
            returnNotification.MessageType = TR3_MSG;
            notifications.Add(returnNotification);

            // TR 2
            returnNotification = new ReturnNotification();
            returnNotification.UrlToOpen = string.Empty;
            returnNotification.MessageDate = DateTimeHelper.CurrentDate;
            returnNotification.Message = TR2ShortMessage + "\n" + TR2_MSG_DETAILED_CONTENT;
            returnNotification.MessageType = TR2_MSG;
            returnNotification.MIVELIA_ID = SIM_JID;
            notifications.Add(returnNotification);

            // EMP
            returnNotification = new ReturnNotification();
            returnNotification.UrlToOpen = "https://" + AppMetaData.Current.JobActiveUrl + "/ES2015";
            returnNotification.MessageDate = DateTimeHelper.CurrentDate;
            returnNotification.Message = "EMP message 1";
            returnNotification.MIVELIA_ID = SIM_JID;
            returnNotification.MessageType = EMP_MSG;
            notifications.Add(returnNotification);

            // Job Alert
		    returnNotification = new ReturnNotification
		    {
		        UrlToOpen = "",
		        MessageDate = DateTimeHelper.CurrentDate,
		        Message = "Job Alert Message",
		        MessageType = JOB_ALERT_MSG,
		        MIVELIA_ID = SIM_JID
		    };
		    notifications.Add(returnNotification);

            return notifications;
        }


    }
}
