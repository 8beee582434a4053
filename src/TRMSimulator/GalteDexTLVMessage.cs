/*
 * Encodes and decodes messages made of a four-byte header followed by a tree of tag-length-value
 * elements. ReadMessageHeader parses the header and loads the tree. The Select, Find and
 * ReadContainer methods then move a cursor over it, made of the current container, the selected
 * node and a child index, and the Read methods convert the selected node's value. PrepareMessage
 * starts a new header and root container, the Insert and SetAttribute methods add elements under
 * the current write container, and FinishMessage joins the header and the tree into bytes. Both
 * directions log the message tree through PrintTLVData.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Threading;
using TimerThread = System.Threading.Timer;
using System.Text;
using System.Windows.Forms;
using TorteTia;
using static TorteTia.GalteDexEnums;
using TLVElement = TRMSimulator.TLVData;

namespace TRMSimulator
{
	public class GalteDexTLVMessage: GalteDexMessage
	{
		public GalteDexTLVMessage ()
		{
			protocolType = ProtocolTypes.protGalteDexTLV;
		}

		// Reading the message

		/// <summary>
		/// This reads the GalteDex TLV message and separates the header and TagValue (TV) Section.
		/// <para/>The TV Section is loaded into a tree structure (msgTVContainer).
		/// </summary>
		public override bool ReadMessageHeader (byte[] msg)
		{
			// Header layout: the high nibble of byte 0 is the class (1 Request, 2 Response, 3
			// Notification, anything else stays Illegal) and the low nibble is the function group.
			// Byte 1 is the function and bytes 2 and 3 are a BCD sequence number; for example,
			// 0x23 is a Response in group 3.
			readMessageClass = MessageDataClass.Illegal;

			try {
				byte b = msg [0];

				switch (b & 0xF0) {
				case 0x10:
					readMessageClass = MessageDataClass.Request;
					break;
				case 0x20:
					readMessageClass = MessageDataClass.Response;
					break;
				case 0x30:
					readMessageClass = MessageDataClass.Notification;
					break;
				}

				readFunctionGroup = (FunctionGroup)(b & 0x0F);
				readFunction = msg [1];

				readSequenceNumber = Translation.BCD2I (msg, 2, 2);

				// create rootElement for TLV data
				readTlvRootContainer = new TLVElement ();

				// TLV data is parsed from offset 4 only when more than six bytes are present; a
				// shorter message keeps an empty root container.
				if (msg.Length > 6) {
					// Load TLV data into tree
					if (!readTlvRootContainer.TLVDataLoad (msg, 4)) {
						DebugPrint.Print ((int)LogLevel.error, "GalteDexTLVMessage:ReadMessage TLVDataLoad Error");

						readTlvRootContainer = null;
						return false;
					}
				}

				readTlvContainer = readTlvRootContainer;
				string MessageType = "Request";
				if (readMessageClass == MessageDataClass.Response) {
					MessageType = "Response";
				}
				if (readMessageClass == MessageDataClass.Notification) {
					MessageType = "Notification";
				}

				string sFunctionGroup = GalteDexXMLTranslation.GetString (EnumType.FunctionGroup, (int)readFunctionGroup);

				string sFunction = "";
				EnumType et;
				if (readFunction > 0) {
					et = GalteDexXMLTranslation.GetFunction (readFunctionGroup);
					if (et != EnumType.Unknown) {
						sFunction = GalteDexXMLTranslation.GetString (et, readFunction);
					}
				}
				// The result code is taken from the tree just loaded and is logged only when it is
				// above zero.
				readResultCode = ReadInt (Values.ResultCode);
				if (readResultCode > 0) {
					DebugPrint.Print ((int)LogLevel.galtedex, "TLV {0}: {1}\t{2}, Result: {3}", 
						MessageType, sFunctionGroup, sFunction, readResultCode);
				} else {
					DebugPrint.Print ((int)LogLevel.galtedex, "TLV {0}: {1}\t{2}", 
						MessageType, sFunctionGroup, sFunction);
				}
				if (readTlvContainer != null) {
					PrintTLVData (readTlvContainer, 0);
				}

				return true;

			} catch (Exception e) {
				DebugPrint.Print ((int)LogLevel.error, "GalteDexTLVMessage:ReadMessage Error: {0}", e.ToString ());
			}

			return false;
		}

		/// <summary>
		/// Read cursor: readTlvContainer is the container being walked, tlvNodeSelected is the
		/// current element in it, iterator is that element's index in ChildNodes, and
		/// readTlvRootContainer keeps the top of the tree.
		/// </summary>
		TLVElement readTlvRootContainer, readTlvContainer, tlvNodeSelected;
		int iterator;

		public override bool Select (Values valueTag)
		{
			// look for TLV element with tag

			if (readTlvContainer == null) {
				return false;
			}

			// This replaces the selection even when called through HasAttribute or a ReadAttribute
			// method, so it overrides a position set by SelectFirstChild or FindFirstChild.
			tlvNodeSelected = readTlvContainer.Select ((int)valueTag);

			if (tlvNodeSelected == null) {
				return false;
			}

			return true;
		}

		public override bool SelectFirstChild ()
		{
			iterator = 0;
			if (readTlvContainer.ChildNodes.Count > 0) {
				tlvNodeSelected = readTlvContainer.ChildNodes [0];
				return true;
			}
			tlvNodeSelected = null;
			return false;
		}

		/// <summary>
		/// Only meaningful after SelectFirstChild, which resets iterator to 0.
		/// </summary>
		public override bool SelectNextChild ()
		{
			iterator++;
			if (readTlvContainer.ChildNodes.Count > iterator) {
				tlvNodeSelected = readTlvContainer.ChildNodes [iterator];
				return true;
			}
			tlvNodeSelected = null;
			return false;
		}

		public override bool FindFirstChild (Values valueTag)
		{
			if (SelectFirstChild ()) {
				if (tlvNodeSelected.Tag == (int)valueTag) {
					return true;
				}
				return FindNextChild (valueTag);
			}
			return false;
		}

		public override bool FindNextChild (Values valueTag)
		{
			// Searching starts at the element after the current one, so repeated calls walk
			// through every child with the same tag in order.
			while (tlvNodeSelected != null) {
				if (!SelectNextChild ()) {
					return false;
				}
				if (tlvNodeSelected.Tag == (int)valueTag) {
					return true;
				}
			}
			return false;
		}

		public override bool ReadContainerDown ()
		{
			if (tlvNodeSelected == null) {
				return false;
			}
			// Stores the child index in the container being left, so ReadContainerUp can resume
			// the sibling walk where it stopped.
			readTlvContainer.SavedListIndex = iterator;
			readTlvContainer = tlvNodeSelected;
			tlvNodeSelected = null;
			return true;
		}

		public override bool ReadContainerUp ()
		{
			// The container being left becomes the selected node in its parent.
			tlvNodeSelected = readTlvContainer;
			readTlvContainer = readTlvContainer.ParentNode;
			iterator = readTlvContainer.SavedListIndex;
			return true;
		}

		public override Values SelectedGetTag ()
		{
			if (tlvNodeSelected != null) {
				return (Values)tlvNodeSelected.Tag;
			}
			return Values.Unknown;
		}

		public override string SelectedReadString ()
		{
			if (tlvNodeSelected != null) {
				return tlvNodeSelected.getText2String ();
			}
			return "";
		}

		public override string ReadAttributeString (Values valueTag)
		{
			if (Select (valueTag)) {
				return SelectedReadString ();
			}
			return "";
		}

		/// <summary>
		/// The enum type is not used; the raw BCD integer is returned.
		/// </summary>
		public override int SelectedReadEnum (EnumType et)
		{
			return SelectedReadInt ();
		}

		/// <summary>
		/// It finds the valueTag in the TV message.
		/// </summary>
		/// <returns>It returns true if the valueTag exist, otherwise false.</returns>
		public override bool HasAttribute (Values valueTag)
		{
			if (Select (valueTag)) {
				return true;
			}
			return false;
		}

		public override int ReadAttributeEnum (Values valueTag, EnumType et)
		{
			if (Select (valueTag)) {
				return SelectedReadInt ();
			}
			return 0;
		}

		public override int SelectedReadInt ()
		{
			if (tlvNodeSelected != null) {
				return tlvNodeSelected.getBCD2I ();
			}
			return 0;
		}

		public override int ReadAttributeInt (Values valueTag)
		{
			if (Select (valueTag)) {
				return SelectedReadInt ();
			}
			return 0;
		}

		/// <summary>
		/// The divider is not applied, so the caller gets the unscaled integer.
		/// </summary>
		public override int SelectedReadFloat (int divider)
		{
			return SelectedReadInt ();
		}

		public override int ReadAttributeFloat (Values valueTag, int divider)
		{
			if (Select (valueTag)) {
				return SelectedReadInt ();
			}
			return 0;
		}

		// Writing the message
		// The structure
		//	byte	1 message code
		//	byte	1 sub message code
		//	byte	1 sequence number (BCD)
		//	byte	1 sequence number
		struct SIXMLTLV_MESSAGE
		{
			public byte	messageCode;
			public byte	subMessageCode;
			public byte	sequenceNumber0;
			public byte	sequenceNumber1;
		}

		/// <summary>
		/// Holds the header bytes from PrepareMessage, which FinishMessage copies into positions 0
		/// to 3.
		/// </summary>
		SIXMLTLV_MESSAGE send;
		TLVElement writeTlvRootContainer, writeTlvContainer;

		/// <summary>
		/// The class nibble is added to the function group, so a Response in group 3 becomes 0x23.
		/// Call this before any Insert method, because it creates the write tree.
		/// </summary>
		public override void PrepareMessage (FunctionGroup mt, int submt)
		{
			// write the message header
			send.messageCode = (byte)((int)mt + 
				(createMessageClass == MessageDataClass.Request ? 0x10 : 0) + 
				(createMessageClass == MessageDataClass.Response ? 0x20 : 0) +
				(createMessageClass == MessageDataClass.Notification ? 0x30 : 0));
			send.subMessageCode = (byte)submt;

			// The sequence number is cut to four decimal digits to fit two BCD bytes; 12345
			// becomes 2345.
			byte[] seq = Translation.I2BCD (createSequenceNumber % 10000, 2);
			send.sequenceNumber0 = seq [0];	// sequence number
			send.sequenceNumber1 = seq [1];

			// A new root is made for each message, and every Insert call reaches the tree through
			// writeTlvContainer, which starts at this root.
			writeTlvRootContainer = new TLVElement (0x30, (int)TLVElement.FieldOption.FO_CONTAINER);

			writeTlvContainer = writeTlvRootContainer;

			// The result code is inserted first, so it is the first element of every response.
			if (createMessageClass == MessageDataClass.Response) {
				// Add result code element
				InsertInt (Values.ResultCode, createResultCode);
			}
		}

		public override void InsertString (Values valueTag, string text)
		{
			writeTlvContainer.Insert ((int)valueTag, text);
		}

		public override void InsertInt (Values valueTag, int ival)
		{
			writeTlvContainer.Insert ((int)valueTag, ival);
		}

		/// <summary>
		/// The exponent is ignored and the value is stored as a plain integer, matching
		/// SelectedReadFloat on the read side.
		/// </summary>
		public override void InsertFloat (Values valueTag, int ival, int exp)
		{
			InsertInt (valueTag, ival);
		}

		public override void InsertEnum (Values valueTag, EnumType et, int e)
		{
			InsertInt (valueTag, e);
		}

		public override void SetAttributeString (Values valueTag, string text)
		{
			writeTlvContainer.Insert ((int)valueTag, text);
		}

		public override void SetAttributeInt (Values valueTag, int ival)
		{
			writeTlvContainer.Insert ((int)valueTag, ival);
		}

		public override void SetAttributeFloat (Values valueTag, int ival, int exp)
		{
			InsertInt (valueTag, ival);
		}

		public override void SetAttributeEnum (Values valueTag, EnumType et, int e)
		{
			InsertInt (valueTag, e);
		}

		public override void InsertContainer (Values valueTag)
		{
			// Descends into the new container; each InsertContainer needs a matching
			// WriteContainerUp before elements are added at the outer level again.
			writeTlvContainer = writeTlvContainer.InsertContainer ((int)valueTag);
		}

		public override void WriteContainerUp ()
		{
			writeTlvContainer = writeTlvContainer.ParentNode;
		}

		public override byte[] FinishMessage ()
		{
			byte[] buf;
			// If nothing was inserted, the message is the four header bytes alone.
			if (writeTlvRootContainer.HasData ()) {
				byte[] tlvdata = writeTlvRootContainer.getTLVData ();

				buf = new byte[4 + tlvdata.Length];

				buf [0] = send.messageCode;
				buf [1] = send.subMessageCode;
				buf [2] = send.sequenceNumber0;
				buf [3] = send.sequenceNumber1;

				tlvdata.CopyTo (buf, 4);
			} else {
				buf = new byte[4];

				buf [0] = send.messageCode;
				buf [1] = send.subMessageCode;
				buf [2] = send.sequenceNumber0;
				buf [3] = send.sequenceNumber1;
			}

			string MessageType = "Request";
			if (createMessageClass == MessageDataClass.Response) {
				MessageType = "Response";
			}

			string sFunctionGroup = GalteDexXMLTranslation.GetString (EnumType.FunctionGroup, (int)createFunctionGroup);

			string sFunction = "";
			if (createFunction > 0) {
				EnumType et = GalteDexXMLTranslation.GetFunction (createFunctionGroup);
				if (et != EnumType.Unknown) {
					sFunction = GalteDexXMLTranslation.GetString (et, createFunction);
				}
			}

			DebugPrint.Print ((int)LogLevel.galtedex, "TLV {0}: {1}\t{2}", MessageType, sFunctionGroup, sFunction);

			if (writeTlvRootContainer.HasData ()) {
				PrintTLVData (writeTlvRootContainer, 0);
			}

			// Clearing the root means PrepareMessage must run again before the next message is
			// built.
			writeTlvRootContainer = null;

			return buf;
		}

		/// <summary>
		/// Recursive dump in which deep sets how many tabs indent each line; an element with no
		/// children ends the recursion.
		/// </summary>
		void PrintTLVData (TLVElement tlvcontainer, int deep)
		{
			string Tabs = "";

			for (int i = 0; i < deep; i++) {
				Tabs += "\t";
			}

			if (tlvcontainer.ChildNodes.Count == 0) {
				return;
			}

			for (int n = 0; n < tlvcontainer.ChildNodes.Count; n++) {
				TLVElement node = tlvcontainer.ChildNodes [n];
				if (node.Tag == containerValueTag)
					continue; // printed with its container, in the container's value type

				string sValueTag, sValue;

				Values vt = (Values)node.Tag;
				sValueTag = GalteDexXMLTranslation.GetString (EnumType.Values, (int)vt);

				// An element with children is a container. Its own value, if it has one, sits in a
				// child tagged containerValueTag, which is printed on the container's line before
				// the method recurses one level deeper.
				if (node.ChildNodes.Count > 0) {
					TLVElement vnode = node.Select (containerValueTag);
					if (vnode != null) {
						valueType vtp = GalteDexXMLTranslation.GetValueType (vt);
						switch (vtp) {
						case valueType.Integer:
							DebugPrint.Print ((int)LogLevel.galtedex, "{0}\t{1}: {2}", Tabs, sValueTag, vnode.getBCD2I ());
							break;
						case valueType.Strings:
							DebugPrint.Print ((int)LogLevel.galtedex, "{0}\tC{1}: {2}", Tabs, sValueTag, vnode.getText2String ());
							break;
						case valueType.Enumeration:
							EnumType et = GalteDexXMLTranslation.GetValueEnum (vt);
							sValue = GalteDexXMLTranslation.GetString (et, vnode.getBCD2I ());
							DebugPrint.Print ((int)LogLevel.galtedex, "{0}\t{1}: {2}", Tabs, sValueTag, sValue);
							break;
						}
					} else {
						DebugPrint.Print ((int)LogLevel.galtedex, "{0}\t{1}", Tabs, sValueTag);
					}

					PrintTLVData (node, deep + 1);
				} else {
					// Leaf values of any type other than Integer, Float, Strings or Enumeration
					// are not printed.
					switch (GalteDexXMLTranslation.GetValueType (vt)) {
					case valueType.Integer:
					case valueType.Float:
						DebugPrint.Print ((int)LogLevel.galtedex, "{0}\t{1}: {2}", Tabs, sValueTag, node.getBCD2I ());
						break;
					case valueType.Strings:
						sValue = node.getText2String ();
						DebugPrint.Print ((int)LogLevel.galtedex, "{0}\t{1}: {2}", Tabs, sValueTag, sValue);
						break;
					case valueType.Enumeration:
						EnumType et = GalteDexXMLTranslation.GetValueEnum (vt);
						sValue = GalteDexXMLTranslation.GetString (et, node.getBCD2I ());
						DebugPrint.Print ((int)LogLevel.galtedex, "{0}\t{1}: {2}", Tabs, sValueTag, sValue);
						break;
					}
				}
			}
		}
	}
}
