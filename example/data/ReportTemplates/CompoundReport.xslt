<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <!-- The example's compound report template: sample information, the compound table and each
       compound's details with their images. -->
  <xsl:variable name="ReportType" select="'CompoundReport'"/>
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:template match="/Report">
    <html>
      <body>
        <h1>Compound Report</h1>
        <xsl:for-each select="SampleInformationTable/*[not(*)]">
          <div><xsl:value-of select="name()"/>: <xsl:value-of select="."/></div>
        </xsl:for-each>
        <table>
          <xsl:for-each select="CompoundTable/Compound">
            <tr><td><xsl:value-of select="CompoundName"/></td><td><xsl:value-of select="Mass"/></td><td><xsl:value-of select="StartTime"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="Compounds/CompoundDetails">
          <h2>Compound <xsl:value-of select="ItemID"/></h2>
          <xsl:for-each select=".//File | .//PlotFile | .//File1 | .//File2 | .//UnzoomedPlotFile">
            <img src="{.}"/>
          </xsl:for-each>
        </xsl:for-each>
        <p><xsl:value-of select="HiddenCpdsMessage"/></p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
