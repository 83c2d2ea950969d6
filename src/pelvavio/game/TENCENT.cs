/*
 * Defines four protobuf-net message contracts: two requests keyed by a mac string and two replies.
 * Each class has a kAccount id as protobuf field 1, defaulting to that message's own kAccount
 * value, so a new message already carries its id; the other fields are numbered 2 and 3. Each
 * class implements IExtensible by keeping an extension object where protobuf-net stores fields it
 * does not recognise. The same attributes also drive XML and Unity serialization.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using ProtoBuf;
using pelvavio.game;

namespace pelvavio.game
{
    #region MessageList

    #region request


    /// <summary>
    /// Request whose id defaults to kMessageAccount_GetMacAccountInfo_C and whose only other field
    /// is the mac string.
    /// </summary>
    [Serializable]
    [ProtoContract(Name = @"MessageGetMacAccountInfoReq")]
    [XmlType(TypeName = "MessageGetMacAccountInfoReq")]
    public class MessageGetMacAccountInfoReq : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Holds unrecognised protobuf fields. It stays null until GetExtensionObject is called
        /// with createIfMissing true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;


        
        /// <summary>
        /// TwosComplement writes the enum as a plain varint. DefaultValue matches the backing
        /// field's initializer, so protobuf-net does not write id while it holds that value. A
        /// request left at its default therefore encodes with no field 1 and reads back with the
        /// same id from the initializer.
        /// </summary>
        [System.Xml.Serialization.XmlElement("id", Order = 1)]
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(kAccount.kMessageAccount_GetMacAccountInfo_C)]
        public kAccount id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// The "" default matches the string.Empty initializer, so an empty mac is left out of the
        /// encoding and reads back as empty.
        /// </summary>
        [System.Xml.Serialization.XmlElement("mac", Order = 2)]
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"mac", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
        public string mac
        {
            get { return _mac; }
            set { _mac = value; }
        }

        /// <summary>
        /// SerializeField lets Unity show and save the private backing fields. Protobuf and XML
        /// work through the attributed public properties instead.
        /// </summary>
        [UnityEngine.SerializeField]
        private global::pelvavio.game.kAccount _id = global::pelvavio.game.kAccount.kMessageAccount_GetMacAccountInfo_C;
        [UnityEngine.SerializeField]
        private string _mac = string.Empty;
        /// <summary>
        /// Passing the field by ref lets the helper create the extension object and keep it in this
        /// instance on first use.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }


    #endregion


    #region response


    /// <summary>
    /// Reply carrying charid and score, both 32-bit ints defaulting to 0; id defaults to
    /// kMessageAccount_MacAccountInfoNoti_S.
    /// </summary>
    [Serializable]
    [ProtoContract(Name = @"MessageMacAccountInfoNoti")]
    [XmlType(TypeName = "MessageMacAccountInfoNoti")]
    public class MessageMacAccountInfoNoti : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;

        [UnityEngine.SerializeField]
        private global::pelvavio.game.kAccount _id = global::pelvavio.game.kAccount.kMessageAccount_MacAccountInfoNoti_S;

        [System.Xml.Serialization.XmlElement("id", Order = 1)]
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(kAccount.kMessageAccount_MacAccountInfoNoti_S)]
        public kAccount id
        {
            get { return _id; }
            set { _id = value; }
        }
        [UnityEngine.SerializeField]
        private int _charid = default(int);

        /// <summary>
        /// With a default of 0 and TwosComplement, a charid of 0 is not written, and a negative
        /// value takes ten bytes as a sign-extended varint.
        /// </summary>
        [System.Xml.Serialization.XmlElement("charid", Order = 2)]
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"charid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(int))]
        public int charid
        {
            get { return _charid; }
            set { _charid = value; }
        }
        [UnityEngine.SerializeField]
        private int _score = default(int);

        /// <summary>
        /// Encoded like charid: 0 is left out, and a score of 300, for example, takes two varint
        /// bytes.
        /// </summary>
        [System.Xml.Serialization.XmlElement("score", Order = 3)]
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(int))]
        public int score
        {
            get { return _score; }
            set { _score = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    #endregion


    #endregion


    #region MessageList

    #region request

    /// <summary>
    /// Request reporting newscore for a mac. Field numbers 1 to 3 have to stay as they are for the
    /// receiver to decode the message.
    /// </summary>
    [Serializable]
    [ProtoContract(Name = @"MessageUploadScoreReq")]
    [XmlType(TypeName = "MessageUploadScoreReq")]
    public class MessageUploadScoreReq : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;

        [UnityEngine.SerializeField]
        private global::pelvavio.game.kAccount _id = global::pelvavio.game.kAccount.kMessageAccount_UploadScore_C;
        [System.Xml.Serialization.XmlElement("id", Order = 1)]
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(kAccount.kMessageAccount_UploadScore_C)]
        public kAccount id
        {
            get { return _id; }
            set { _id = value; }
        }
        [UnityEngine.SerializeField]
        private string _mac = string.Empty;

        [System.Xml.Serialization.XmlElement("mac", Order = 2)]
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"mac", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
        public string mac
        {
            get { return _mac; }
            set { _mac = value; }
        }
        [UnityEngine.SerializeField]
        private int _newscore = default(int);

        /// <summary>
        /// TwosComplement rather than ZigZag, so a negative newscore takes ten bytes while small
        /// positive ones take one or two.
        /// </summary>
        [System.Xml.Serialization.XmlElement("newscore", Order = 3)]
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"newscore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(int))]
        public int newscore
        {
            get { return _newscore; }
            set { _newscore = value; }
        }


        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    #endregion


    #region response

    /// <summary>
    /// Reply to the score upload carrying percent and rank. As in the other messages, zero values
    /// are left out of the encoding and read back as 0.
    /// </summary>
    [Serializable]
    [ProtoContract(Name = @"MessageUploadScoreNoti")]
    [XmlType(TypeName = "MessageUploadScoreNoti")]
    public class MessageUploadScoreNoti : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;

        [UnityEngine.SerializeField]
        private global::pelvavio.game.kAccount _id = global::pelvavio.game.kAccount.kMessageAccount_UploadScoreNoti_S;
        /// <summary>
        /// Defaults to kMessageAccount_UploadScoreNoti_S and is left out of the encoding while it
        /// holds that value.
        /// </summary>
        [System.Xml.Serialization.XmlElement("id", Order = 1)]
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(kAccount.kMessageAccount_UploadScoreNoti_S)]
        public kAccount id
        {
            get { return _id; }
            set { _id = value; }
        }
        [UnityEngine.SerializeField]
        private int _percent = default(int);

        [System.Xml.Serialization.XmlElement("percent", Order = 2)]
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"percent", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(int))]
        public int percent
        {
            get { return _percent; }
            set { _percent = value; }
        }
        [UnityEngine.SerializeField]
        private int _rank = default(int);

        [System.Xml.Serialization.XmlElement("rank", Order = 3)]
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(int))]
        public int rank
        {
            get { return _rank; }
            set { _rank = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    #endregion


    #endregion
}
