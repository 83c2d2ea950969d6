/*
 * Declares packet-layout structs for a message protocol: a head holding total size, message id and
 * session id, a MessageToServer body holding an id and a string, and Mesg joining the two. These
 * types only hold data; nothing here fills or serializes them.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Class JFPackage
/// </summary>
public class JFPackage
{
    /// <summary>
    /// Sequential layout with 8-byte packing and ANSI strings fixes how the struct is marshalled to
    /// native code.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    public struct WorldPackage
    {
        private string h;
        public WorldPackage(string _h)
        {
            h = _h;
        }
    }
    #region struct
    
    public struct head
    {
        public uint nPackageSize; //the size of all package = sizeof(head) + sizeof(...)
        public uint nMessageID;
        public int nSessionID;	//connection session ID
    } ;

    public struct MessageToServer
    {
        public uint id;
        public string nMessageID;
    } 



    #endregion
    /// <summary>
    /// 消息结构
    /// </summary>
    public struct Mesg
    {
        public JFPackage.head m_head;
        public JFPackage.MessageToServer m_MessageToServer;
    }

    public JFPackage()
    {
        
    }

};
