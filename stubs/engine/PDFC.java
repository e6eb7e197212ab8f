// Stand-in for the PDF comparison engine's licence activation. A licence server can't be had,
// so every activation is refused.
package com.inet.process;

public class PDFC
{
    public static void activateLicense( String activationOrLicenseKey )
    {
        throw new IllegalStateException( "License activation refused: no license server is available" );
    }
}
