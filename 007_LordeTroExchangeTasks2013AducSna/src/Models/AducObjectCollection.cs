/*
 * Turns a selection of directory objects, given either as a byte array or as a pointer to native
 * memory, into a list of AducObject instances. Both constructors read the same layout: a 32-bit
 * count at byte 16, then 16-byte entries from byte 20. Each entry holds, at bytes 8 and 12, the
 * offsets of the object's name and class strings, counted from the start of the block. Each object
 * gets its Type from the class string before its Id is set from the name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Models;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Models
{
    public class AducObjectCollection
    {
        /// <summary>
        /// Entry i starts at 20 + 16*i, so for i = 1 the name offset is read at byte 44 and the
        /// class offset at byte 48.
        /// </summary>
        private const int OFFSET_SELECTED_OBJECTS_COUNT = 16;
        private const int SIZE_OF_DSOBJECT = 16;
        private const int OFFSET_FIRST_DSOBJECT = 20;
        private const int OFFSET_NAME = 8;
        private const int OFFSET_CLASS = 12;
        /// <summary>
        /// Filled only by the constructors; Objects returns this list itself.
        /// </summary>
        private readonly List<AducObject> _aducObjects;

        public int Count
        {
            get { return _aducObjects.Count; }
        }

        public IEnumerable<AducObject> Objects
        {
            get { return _aducObjects; }
        }

        public AducObjectCollection()
        {
            _aducObjects = new List<AducObject>();
        }

        public AducObjectCollection(byte[] rawData)
            : this()
        {
            var buffer = new MarshalBuffer(rawData);
            int count = buffer.ReadInt(OFFSET_SELECTED_OBJECTS_COUNT);
            // A count of zero leaves the collection empty; objects are added in the order their
            // entries appear.
            for (int i = 0; i < count; i++)
            {
                var aducObject = new AducObject();
                int nameOffset = buffer.ReadInt((uint)((i * SIZE_OF_DSOBJECT) + OFFSET_FIRST_DSOBJECT + OFFSET_NAME));
                int classOffset = buffer.ReadInt((uint)((i * SIZE_OF_DSOBJECT) + OFFSET_FIRST_DSOBJECT + OFFSET_CLASS));
                string objClass = buffer.ReadString((uint) classOffset);
                // Type is set before Id, and the Id setter also fills OriginalDistinguishedName
                // from the name.
                aducObject.Type = objClass.ToObjectClass();
                aducObject.Id = buffer.ReadString((uint) nameOffset);
                _aducObjects.Add(aducObject);
            }
        }

        public AducObjectCollection(IntPtr intPtr)
            : this()
        {
            int count = Marshal.ReadInt32(intPtr, OFFSET_SELECTED_OBJECTS_COUNT);
            for (int i = 0; i < count; i++)
            {
                var aducObject = new AducObject();

                int nameOffset = Marshal.ReadInt32(intPtr, (i * SIZE_OF_DSOBJECT) + OFFSET_FIRST_DSOBJECT + OFFSET_NAME);
                int classOffset = Marshal.ReadInt32(intPtr, (i * SIZE_OF_DSOBJECT) + OFFSET_FIRST_DSOBJECT + OFFSET_CLASS);
                // The stored string offsets are relative to the start of the block, so each is
                // added to the base address before the string is read.
                IntPtr classIntPtr = new IntPtr(intPtr.ToInt64() + classOffset);
                IntPtr nameIntPtr = new IntPtr(intPtr.ToInt64() + nameOffset);
                // DSOBJECTNAMES strings are always UTF-16; PtrToStringAuto reads that only on
                // Windows (under Mono on Linux it reads UTF-8), so they are read as Unicode.
                string objClass = Marshal.PtrToStringUni(classIntPtr);
                aducObject.Type = objClass.ToObjectClass();
                aducObject.Id = Marshal.PtrToStringUni(nameIntPtr);
                _aducObjects.Add(aducObject);
            }
        }
    }
}
