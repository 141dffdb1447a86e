/*
 * Parameters for signing an XML string; the constructor fills in default tag names and ids and
 * sets signnew to 1.
 */
using System;

namespace Einvoince.Domain
{
    public class SignXmlAttributeModel
    {
        /// <summary>
        /// xmlstring, signid and signingtime get no default here, so they stay null, 0 and
        /// DateTime.MinValue until set.
        /// </summary>
        public SignXmlAttributeModel()
        {
            code = "HDon";
            tag = "DLHDon";
            Id = "NNT";
            signatureid = "NNT";
            signaturepropertyid = "NNT";
            signnew = 1;
        }
        public string code { get; set; }
        public string Id { get; set; }
        public string xmlstring { get; set; }
        public string tag { get; set; }
        public string signatureid { get; set; }
        public long signid { get; set; }
        public string signaturepropertyid { get; set; }
        public DateTime signingtime { get; set; }
        public int signnew { get; set; }
    }
}
