/*
 * Sends one email through the MAPIEx wrapper: it initialises MAPI, logs in, opens the message
 * store named by Settings.EmailClientTypeName and its Drafts folder, then builds and sends a
 * message. A false from any step makes Send return false, and the finally blocks log out after a
 * login and call Term after a successful Init. MessageStoreName maps a client to a store name,
 * with Outlook sharing the empty default.
 */
using System.Collections.Generic;
using System.Collections;
using MAPIEx;

namespace JalveNix
{
	public class ClassSendEmail
	{
		#region enums
		public enum EmailClients
		{
			Outlook,
			BlackBerry
		}
		#endregion

		public static string MessageStoreName(EmailClients client)
		{
			switch (client)
			{
				case EmailClients.BlackBerry:
					return "BlackBerry";

				case EmailClients.Outlook:
					return "";

				default:
					return "";
			}
		}

		public static bool Send(ArrayList toAddresses, ArrayList ccAddresses, string subject, string body, ArrayList attachments)
		{
			if (NetMAPI.Init())
			{
				NetMAPI mapi = new NetMAPI();
				try
				{
					if (mapi.Login())
					{
						try
						{
							if (mapi.OpenMessageStore(Settings.EmailClientTypeName))
							{
								if (mapi.OpenDrafts())
								{
									MAPIMessage msg = new MAPIMessage();

									if (msg.Create(mapi, MAPIMessage.Priority.IMPORTANCE_NORMAL))
									{
										// To, CC
										ArrayList allAddresses = new ArrayList();
										allAddresses.AddRange(toAddresses);
										allAddresses.AddRange(ccAddresses);

										// One recipient type per address: TO for the first
										// toAddresses.Count entries and CC after them, so two To
										// and one CC address give TO, TO, CC.
										MAPIMessage.RecipientType[] types = new MAPIMessage.RecipientType[allAddresses.Count];

										int i = 0;
										for (; i < toAddresses.Count; i++)
										{
											types[i] = MAPIMessage.RecipientType.TO;
										}

										for (i = 0; i < ccAddresses.Count; i++)
										{
											types[toAddresses.Count + i] = MAPIMessage.RecipientType.CC;
										}

										string toString = string.Join(";", (string[])allAddresses.ToArray(typeof(string)));
										msg.AddRecipient(toString, types);

										// Subject
										msg.SetSubject(subject);

										// Body
										msg.SetBody(body);

										// Attachments    
										foreach (string file in attachments)
										{
											msg.AddAttachment(file);
										}

										//Send Message
										//This will queue
										return msg.Send();
									}
								}
							}
						}
						finally
						{
							mapi.Logout();
						}
					}
				}
				finally
				{
					NetMAPI.Term();
				}
			}
			return false;
		}
	}
}
