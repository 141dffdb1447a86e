using System;

namespace Einvoince.Domain
{
    /// <summary>
    /// Attribute values for signing a personal income tax XML document; the constructor presets the
    /// fixed codes.
    /// </summary>
    internal class SignXmlAttributePersonalIncomeTax
    {

        #region Attribute Signature

        /// <summary>
        /// value: CTu   Detail:  Ký cho tờ khai thuế thu nhập cá nhân
        /// </summary>
        public string code { get; set; }
        public string Id { get; set; }
        public string xmlstring { get; set; }
        /// <summary>
        /// value: NDCTu Detail: ký cho Nội dung tờ khai quyết toán thuế TNCN
        /// </summary>
        public string tag { get; set; }
        public string signatureid { get; set; }

        public long signid { get; set; }
        public string signaturepropertyid { get; set; }
        public DateTime signingtime { get; set; }
        public int signnew { get; set; }

        #endregion

        /// <summary>
        /// Defaults are applied on construction; callers still have to set xmlstring, signid and
        /// signingtime.
        /// </summary>
        public SignXmlAttributePersonalIncomeTax()
        {
            code = "CTu";
            //Detail: ký cho Nội dung tờ khai quyết toán thuế TNCN
            tag = "NDCTu";
            Id = "TCTTNhap";
            signatureid = "TCTTNhap";
            signaturepropertyid = "NNT";
            signnew = 1;

        }
    }
}
