<?xml version="1.0" encoding="utf-8"?>
<!-- Plot report: one page per Plot, the sample information of its data file above its image. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>
  <xsl:param name="ImageWidth" select="'60%'"/>

  <xsl:template match="/Report">
    <html>
      <body>
        <xsl:apply-templates select="Plot"/>
        <p>Version <xsl:value-of select="QualVersion"/></p>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="Plot">
    <div style="page-break-after: always">
      <xsl:apply-templates select="SampleInformationTable"/>
      <xsl:for-each select="PlotImage">
        <h3><xsl:value-of select="Title"/></h3>
        <img src="{File}" width="{$ImageWidth}"/>
      </xsl:for-each>
    </div>
  </xsl:template>

  <xsl:template match="SampleInformationTable">
    <table>
      <xsl:for-each select="*[not(*) and name() != 'ItemID' and name() != 'AnalysisID']">
        <tr><th align="left"><xsl:value-of select="name()"/></th><td><xsl:value-of select="."/></td></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
