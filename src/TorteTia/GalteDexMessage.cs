using System;
using TRMSimulator;

namespace TorteTia {
    // ================================ GALTEDEX MESSAGE ================================= //
    public class GalteDexMessage {
        /// <summary>
        /// The numeric values are given explicitly, so reordering the names does not change the
        /// stored numbers.
        /// </summary>
        public enum MessageDataClass { Illegal = 0, Request = 1, Response = 2, Notification = 3};
        public enum ProtocolTypes { protUndefined = 0, protGalteDexXML = 1, protGalteDexShortXML = 2, protGalteDexTLV = 3};
        /// <summary>
        /// Pairs the encoded bytes with the protocol they were built with, so ReadMessage can
        /// reject data from a different protocol.
        /// </summary>
        public class GalteDexMsgData {
            public ProtocolTypes prot;
            public byte[] message;
        };

        // Variables Available from Read successfull message
        // ==================================================
        // These variables are available after a successfull call to ReadMessageHeader
        public ProtocolTypes protocolType;
        public MessageDataClass readMessageClass;
        /// <summary>
        /// Stays Unknown until something assigns it, because no method here writes the read fields.
        /// </summary>
        public GalteDexEnums.FunctionGroup readFunctionGroup = GalteDexEnums.FunctionGroup.Unknown;
        public int readFunction;
        /// <summary>
        /// A value of -1 marks "no result code". It matches createResultCode, which the request and
        /// notification paths reset to -1.
        /// </summary>
        public int readResultCode = -1;
        public int readSequenceNumber = 0;


        // For send messages ==========================================================================
        public MessageDataClass createMessageClass;
        public GalteDexEnums.FunctionGroup createFunctionGroup = GalteDexEnums.FunctionGroup.Unknown;
        public int createFunction;
        public int createResultCode = -1;
        public int createSequenceNumber;
        /// <summary>
        /// This counter is shared by requests and notifications and is kept in the range 1..1000 by
        /// the Prepare methods. It starts at 0, so the first number issued is 1. It is public, so
        /// outside writes change the next number issued.
        /// </summary>
        public int msgSequenceNumber;

        /// <summary>
        /// Returns the Protocol Type used as defined in enum ProtocolTypes
        /// </summary>
        public ProtocolTypes ProtocolType { get { return protocolType; } }
        /// <summary>
        /// Returns the class of the read message (Request, Response, Notification, etc.) as defined in enum MessageDataClass
        /// </summary>
        public MessageDataClass ReadMessageClass { get { return readMessageClass; } }
        /// <summary>
        /// Returns the function group from the read message if available
        /// </summary>
        public GalteDexEnums.FunctionGroup ReadFunctionGroup { get { return readFunctionGroup; } }
        /// <summary>
        /// Returns the function from the read message if available
        /// </summary>
        public int ReadFunction { get { return readFunction; } }
        /// <summary>
        /// Returns the result code from the read message if available
        /// </summary>
        public int ReadResultCode { get { return readResultCode; } }
        /// <summary>
        /// Return the sequence number from the read message if available
        /// </summary>
        public int ReadSequenceNumber { get { return readSequenceNumber; } }

        /// <summary>
        /// Return the sequence number from the created (by this class) message (if available).
        /// This value is valid after calling one of the Prepare... functions.
        /// </summary>
        public int CreateSequenceNumber { get { return createSequenceNumber; } }
        /// <summary>
        /// Returns the function group from the created message if available. This value is valid after calling one of the Prepare... functions..
        /// </summary>
        public GalteDexEnums.FunctionGroup CreateFunctionGroup { get { return createFunctionGroup; } }
        /// <summary>
        /// Returns the function from the created message if available.This value is valid after calling one of the Prepare... functions.
        /// </summary>
        public int CreateFunction { get { return createFunction; } }

        /// <summary>
        /// This is a virtual function which has to be implemented by the subclass implementing the GalteDex XML/Short-XML or TLV parsing.
        /// It reads the header of the given message and makes the header values available.
        /// </summary>
        /// <param name="msg">defines the received message data</param>
        public virtual bool ReadMessageHeader(byte[] msg) {
            // Every virtual below is a no-op default returning false, zero, an empty string,
            // Unknown or null. With these defaults ReadMessage always fails and every read helper
            // yields its default.
            return false;
        }
        /// <summary>
        /// Selects an element in the message based on tag value in the read message.
        /// Always selects from the first level. Methods necessary to go into the containers.
        /// The selected element is then available for read access using further API.
        /// </summary>
        /// <param name="valueTag">defines the name of the tag to be found (value)</param>
        public virtual bool Select(GalteDexEnums.Values valueTag) {
            return false;
        }
        /// <summary>
        /// All children of the selected container element are "enumerated".
        /// Selects the first child element from the currently selected element in the message
        /// If there is no container selected or the selected container is empty nothing is selected.
        /// </summary>
        public virtual bool SelectFirstChild() {
            return false;
        }
        /// <summary>
        /// All children of the selected container element are "enumerated".
        /// Selects the next child element from the currently selected element in the message.
        /// This must be a list of elements which is contained in the currently selected GalteDex element container type
        /// </summary>
        /// error message/return false if at the end of this container element
        public virtual bool SelectNextChild() {
            return false;
        }
        /// <summary>
        /// All children of the selected container element are "enumerated".
        /// Selects the first child element from the currently selected element in the message where the value tag 
        /// of the searched for child element matches the given value tag
        /// Error message/return false if no element is found in the container for the given name.
        /// </summary>
        public virtual bool FindFirstChild(GalteDexEnums.Values valueTag) {
            return false;
        }
        /// <summary>
        /// All children of the selected container element are "enumerated".
        /// Selects the next child element from the currently selected element in the message where the value tag 
        /// of the searched for child element matches the given value tag 
        /// Error message/return false if no element is found in the container for the given name.
        /// </summary>
        public virtual bool FindNextChild(GalteDexEnums.Values valueTag) {
            return false;
        }
        /// <summary>
        /// Selects the currently marked element in the message as the new root element.
        /// Elements contained in the previously selected element are available for further Read calls. 
        /// The element previously selected as root element is not selected anymore.
        /// </summary>
        public virtual bool ReadContainerDown() {
            // Selects a container element marked in the message as the new root.
            // Elements contained in this element are available for further read requests.
            // The previous root element is not selected anymore.
            // Error message/return false if no container is marked 
            return false;
        }
        /// <summary>
        /// Restores the previous root element in the message. This is the element which would have been selected as root
        /// before the last selection of ReadContainerDown.
        /// Error Message/return false if there is no previous root container available
        /// </summary>
        public virtual bool ReadContainerUp() {
            return false;
        }
        /// <summary>
        /// Return the value (enumeration <Values>) of the currently selected element 
        /// </summary>
        /// <returns></returns>
        public virtual GalteDexEnums.Values SelectedGetTag() { 
            return GalteDexEnums.Values.Unknown; 
        }
        /// <summary>
        /// Returns the value of the currently selected element in the message as a string
        /// </summary>
        public virtual string SelectedReadString() {
            return "";
        }
        /// <summary>
        /// Returns the value of the currently selected element in the message as an integer based on the enumeration type given as a parameter
        /// </summary>
        public virtual int SelectedReadEnum(GalteDexEnums.EnumType et) {
            return 0;
        }
        /// <summary>
        /// Returns the value of the currently selected element in the message as an integer. 
        /// No conversion is done based on the values type defined in the protocol 
        /// Therefore confirm that the selected element is of the type: VInt32, VOffset.
        /// </summary>
        public virtual int SelectedReadInt() {
            // A default of 0 means ReadInt cannot tell a missing tag from a stored 0.
            return 0;
        }
        /// <summary>
        /// Returns the value of the currently selected element in the message as a float. 
        /// The value in the protocol is an integer and thus multiplied with exponent defined in ExpType.
        /// </summary>
        /// <param name="divider">defines the exponent (as of <GalteDexExponents>).</param> 
        /// Should be called only if the selected element is of type: VAmount (with exponent defined by ExpType)
        public virtual int SelectedReadFloat(int divider) {
            // Despite the name, the result is an int, and the base version ignores the divider.
            return 0;
        }
        /// <summary>
        /// Evaluates if an element is available in the selected root element or not
        /// There is no need to select it before
        /// </summary>
        public virtual bool HasAttribute(GalteDexEnums.Values valueTag) {
            return false;
        }
        /// <summary>
        /// Returns the string value of a unique attribute in the selected root item 
        /// </summary>
        public virtual string ReadAttributeString(GalteDexEnums.Values valueTag) {
            return "";
        }
        /// <summary>
        /// Returns the value of a unique attribute in the selected root item as an integer based on an enumeration
        /// </summary>
        public virtual int ReadAttributeEnum(GalteDexEnums.Values valueTag, GalteDexEnums.EnumType et) {
            return 0;
        }
        /// <summary>
        /// Returns the value of a unique attribute in the selected root item as an integer.
        /// No conversion is done based on the values type defined in the protocol 
        /// Therefore confirm that the selected element is of the type: VInt32, VOffset
        /// </summary>
        public virtual int ReadAttributeInt(GalteDexEnums.Values valueTag) {
            return 0;
        }
        /// <summary>
        /// Returns the value of a unique attribute in the selected root item as a float value. 
        /// The value in the protocol is an integer and thus multiplied with exponent defined in ExpType.
        /// </summary>
        /// <param name="exp">defines the exponent (as of <GalteDexExponents>).</param> 
        /// Should be called only if the selected item is of type: VAmount (with exponent defined by ExpType)
        public virtual int ReadAttributeFloat(GalteDexEnums.Values valueTag, int exp) {
            return 0;
        }
        /// <summary>
        /// At the end of reading a message this function should be called to allow resources being free / closed.
        /// </summary>
        public virtual void ReadFinish() {
        }
        /// <summary>
        /// Init the environment for creating a new message. Does clear all message storage and does
        /// insert the message header according to protocol.
        /// This means, that no functions of the GalteDexMessage class other than InsertString, InsertInt, InsertFloat, InsertEnum,
        /// InsertContainer, WriteContainerUp and Finish should be called after this function until finish is called  
        /// </summary>
        /// <param name="fg">defines the function group of the message</param>
        /// <param name="function">defines the function within the given function group of the message</param>
        public virtual void PrepareMessage(GalteDexEnums.FunctionGroup fg, int function) {
        }
        /// <summary>
        /// Inserts a new message element with the name: String: given by valueTag as the value
        /// The value of the new element is created according to the values type in the enumeration defined in <GalteDexEnums.valueType>
        /// and stored in the created message with respect to the values value defined in the enumeration <GalteDexEnums.Values>
        /// Checks that the value type given by valueTag in <GalteDexEnums.valueType> is valType String.
        /// No other check is performed. It is assured by subclasses implementing this function that the 
        /// insertion of a string is allowed, otherwise return an error message.
        /// </summary>
        /// <param name="valueTag">defines the name of the element</param>
        /// <param name="text">defines the value of the element</param>
        public virtual void InsertString(GalteDexEnums.Values valueTag, string text) {
        }
        /// <summary>
        /// Inserts a new message element with the name: String: given by valueTag as the value
        /// </summary>
        /// <param name="valueTag">defines the name of the element</param>
        /// <param name="ival">defines the int value of the element</param>
        public virtual void InsertInt(GalteDexEnums.Values valueTag, int ival) {
        }
        /// <summary>
        /// Inserts a new message element with the name: String: given by valueTag as the value.
        /// The value is stored in the protocol set as an integer. 
        /// </summary>
        /// <param name="valueTag">defines the name of the element</param>
        /// <param name="ival">defines the int value of the element</param>
        /// <param name="divider">defines the exponent (as of <GalteDexExponents>).</param>
        public virtual void InsertFloat(GalteDexEnums.Values valueTag, int ival, int divider) {
        }
        /// <summary>
        /// Inserts a new message element with the name: String: given by valueTag as the value
        /// </summary>
        /// <param name="valueTag">defines the name of the element</param>
        /// <param name="e">defines the integer value of the element according to the 
        /// value type given as (as of <GalteDexEnums.valueType>) and and the value as defined in <GalteDexEnums.Values>).</param>
        public virtual void InsertEnum(GalteDexEnums.Values valueTag, GalteDexEnums.EnumType et, int e) {
        }
        /// <summary>
        /// Inserts a new container element with the name: String: given by valueTag as the value.  
        /// Subsequently inserted elements are inserted into this containter elemenent until a call to the function WriteContainerUp is made.
        /// Thus it is possible to nest container elements.
        /// </summary>
        public virtual void InsertContainer(GalteDexEnums.Values valueTag) {
        }
        /// <summary>
        /// Calling this function closes the last opened container element (opened either with a call to InsertContainer or
        /// to Read current container down).  
        /// </summary>
        public virtual void WriteContainerUp() {
        }
        /// <summary>
        /// Sets a string type attribute in the container element opened last for create (InsertContainer) 
        /// </summary>
        /// <param name="valueTag">defines the name of the attribute.</param>
        /// <param name="text">defines the value of the attribute.</param>
        public virtual void SetAttributeString(GalteDexEnums.Values valueTag, string text) {
        }
        /// <summary>
        /// Sets an int type attribute in the container element opened last for create (InsertContainer)
        /// </summary>
        /// <param name="valueTag">defines the name of the attribute.</param>
        /// <param name="ival">defines the value of the attribute.</param>
        public virtual void SetAttributeInt(GalteDexEnums.Values valueTag, int ival) {
        }
        /// <summary>
        /// Sets a float type attribute in the container element opened last for create (InsertContainer)  
        /// </summary>
        /// <param name="valueTag">defines the name of the attribute.</param>
        /// <param name="ival">defines the integer value of the attribute.</param>        
        /// <param name="divider">defines the divider (as of <GalteDexExponents>).</param>
        public virtual void SetAttributeFloat(GalteDexEnums.Values valueTag, int ival, int divider) {
        }
        /// <summary>
        /// Sets an enumeration type attribute in the container element opened last for create (InsertContainer).  
        /// </summary>
        /// <param name="valueTag">defines the name of the attribute.</param>
        /// <param name="e">defines the int value of the attribute according to the 
        /// valType defined in the enumeration given as a parameter <GalteDexEnums.valueType> and the value is defined in the enumeration
        /// given as a parameter <GalteDexEnums.Values>.</param>
        public virtual void SetAttributeEnum(GalteDexEnums.Values valueTag, GalteDexEnums.EnumType et, int e) {
        }
        /// <summary>
        /// Finishes the message and returns the message in a data stream of type byte[].
        /// After the message is returned, the message data is deleted from the object.
        /// </summary>
        public virtual byte[] FinishMessage() {
            // The base version returns null, so the Finish helpers would hand out a
            // GalteDexMsgData whose message is null.
            return null;
        }
        // for creating messages
        public int containerValueTag = (int)GalteDexEnums.Values.ContainerValue;

        // Helper
        public virtual bool ReadContainerDown(GalteDexEnums.Values valueTag) {
            // The descent happens only if Select finds the tag. A missing tag returns false
            // without descending, so the caller must then skip the matching ReadContainerUp.
            if(Select(valueTag)) return ReadContainerDown();
            return false;
        }
        public string ReadString(GalteDexEnums.Values valueTag) {
            if(Select(valueTag)) return SelectedReadString();
            return "";
        }
        public int ReadEnum(GalteDexEnums.Values valueTag, GalteDexEnums.EnumType et) {
            if (Select(valueTag)) return SelectedReadEnum(et);
            return 0;
        }
        public int ReadEnum(GalteDexEnums.Values valueTag) {
            // Tags that the translation table does not type as Enumeration give 0 without any
            // select. That is the same value a missing tag gives.
            if (GalteDexXMLTranslation.GetValueType(valueTag) != GalteDexEnums.valueType.Enumeration) return 0;
            GalteDexEnums.EnumType et = GalteDexXMLTranslation.GetValueEnum(valueTag);
            if (Select(valueTag)) return SelectedReadEnum(et);
            return 0;
        }
        public int ReadInt(GalteDexEnums.Values valueTag) {
            if (Select(valueTag)) return SelectedReadInt();
            return 0;
        }
        public int ReadFloat(GalteDexEnums.Values valueTag, int exp) {
            if (Select(valueTag)) return SelectedReadFloat(exp);
            return 0;
        }
        public void InsertEnum(GalteDexEnums.Values valueTag, int enumValue) {
            // Tags that are not of Enumeration type are silently dropped and nothing is written.
            // The caller gets no signal.
            if (GalteDexXMLTranslation.GetValueType(valueTag) != GalteDexEnums.valueType.Enumeration) return;
            GalteDexEnums.EnumType et = GalteDexXMLTranslation.GetValueEnum(valueTag);
            InsertEnum(valueTag, et, enumValue);
        }
        // Insert GalteDex datatypes
        public void InsertCValue(GalteDexEnums.Values valueTag, GalteDexCValue cValue) {
            // The value writes itself into this message. A null cValue throws a
            // NullReferenceException.
            cValue.Insert(valueTag, this);
        }


        /// <summary>
        /// The create fields are set before PrepareMessage, so an override that builds the header
        /// from them sees the new values.
        /// </summary>
        public void PrepareRequest(GalteDexEnums.FunctionGroup functionGroup, int function) {
            createMessageClass = MessageDataClass.Request;
            createFunctionGroup = functionGroup;
            createFunction = function;
            // The counter is incremented before the check, so numbers run 1..1000. For example,
            // after 1000 comes 1001, which is reset to 1. A counter set above 1000 from outside
            // also resets to 1 on the next call.
            msgSequenceNumber++;
            if (msgSequenceNumber > 1000) msgSequenceNumber = 1; 
            createSequenceNumber = msgSequenceNumber;
            // Requests carry no result code, so any value left from an earlier response is
            // cleared.
            createResultCode = -1;
            PrepareMessage(functionGroup, function);
        }
        /// <summary>
        /// Notifications draw from the same sequence counter as requests, so the two share one
        /// numbering.
        /// </summary>
        public void PrepareNotification(GalteDexEnums.FunctionGroup functionGroup, int function) {
            createMessageClass = MessageDataClass.Notification;
            createFunctionGroup = functionGroup;
            createFunction = function;
            // Uses the same wrap as requests. For example, 1000 becomes 1001, which is then reset
            // to 1.
            msgSequenceNumber++;
            if (msgSequenceNumber > 1000) msgSequenceNumber = 1; 
            createSequenceNumber = msgSequenceNumber;
            createResultCode = -1;
            PrepareMessage(functionGroup, function);
        }
        /// <summary>
        /// FinishMessage runs first. The protocol is taken from the current ProtocolType, not from
        /// when the message was prepared.
        /// </summary>
        public GalteDexMsgData FinishRequestMessage() {
            GalteDexMsgData data = new GalteDexMsgData();
            data.message = FinishMessage();
            data.prot = ProtocolType;
            return data;
        }
        /// <summary>
        /// A response echoes the sequence number passed in, normally the one read from the request.
        /// It does not advance msgSequenceNumber, so responses consume no numbers.
        /// </summary>
        public void PrepareResponse(GalteDexEnums.FunctionGroup functionGroup, int function, int msgSequenceNr, int resultCode) {
            createMessageClass = MessageDataClass.Response;
            createFunctionGroup = functionGroup;
            createFunction = function;
            createSequenceNumber = msgSequenceNr;
            // This carries the caller's result code, unlike requests and notifications, which use
            // -1.
            createResultCode = resultCode;
            PrepareMessage(functionGroup, function);
        }
        /// <summary>
        /// The body is identical to FinishRequestMessage. Both take the protocol from ProtocolType
        /// at the time of the call.
        /// </summary>
        public GalteDexMsgData FinishResponseMessage() {
            GalteDexMsgData data = new GalteDexMsgData();
            data.message = FinishMessage();
            data.prot = ProtocolType;
            return data;
        }
        public bool ReadMessage(GalteDexMsgData galtedexMsgData) {
            // The protocol check comes before any parsing. On a mismatch, a level 2 debug line is
            // printed and false is returned without calling ReadMessageHeader.
            if (galtedexMsgData.prot != ProtocolType) {
                DebugPrint.Print(2, "ReadGalteDexResponse: the ProtocolType in the Response in not equal to that of the request");
                return false;
            }
            // The result is exactly the header read's result. Reading the body is left to the
            // Select and Read calls that follow.
            if (!ReadMessageHeader(galtedexMsgData.message)) return false;
            return true;
        }

        /// <summary>
        /// This is another name for ReadFunctionGroup. It reflects the last message read, not the
        /// one being created.
        /// </summary>
        public GalteDexEnums.FunctionGroup ResponseFunctionGroup { get { return this.ReadFunctionGroup; } }
    }
}
