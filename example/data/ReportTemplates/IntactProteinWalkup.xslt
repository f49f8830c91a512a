<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <!-- The example's walk-up intact protein report template: the sample's targets, the overlaid
       deconvoluted spectra, the matched chains with their zoomed spectra, the target sequences and
       the modification profiles. -->
  <xsl:variable name="ReportType" select="'CompoundReport'"/>
  <xsl:variable name="ReportSubType" select="'WalkupIntactProtein'"/>
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:template match="/Report">
    <html>
      <body>
        <h1>Intact Protein Report</h1>
        <xsl:for-each select="ProteinSampleInformationTable/*">
          <div><xsl:value-of select="name()"/>: <xsl:value-of select="."/></div>
        </xsl:for-each>
        <xsl:for-each select="Compounds/CompoundDetails">
          <xsl:for-each select=".//PlotFile | .//File">
            <img src="{.}"/>
          </xsl:for-each>
        </xsl:for-each>
        <table>
          <xsl:for-each select="TargetSequences/Sequence">
            <tr><td><xsl:value-of select="Sequence"/></td><td><xsl:value-of select="Mass"/></td><td><xsl:value-of select="MostAbundant"/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="ModificationProfileTable/ProfileName">
          <div><xsl:value-of select="."/></div>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
