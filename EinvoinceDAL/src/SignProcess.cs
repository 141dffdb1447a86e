/*
 * SignProcess record tying a NoticeissuedId to a byte Type and an optional creation time.
 */
using Einvoince.DAL.Infrastructure;
using System;

namespace Einvoince.DAL
{
	public class SignProcess
    {        
        public long Id { get; set; }
        public int NoticeissuedId { get; set; }
        public byte Type { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
    }	
}
