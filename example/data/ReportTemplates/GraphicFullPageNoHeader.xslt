<?xml version="1.0" encoding="utf-8"?>
<!-- Plot report of a custom plot area: only the images, across the page, without sample header. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="GraphicFullPage.xslt"/>
  <xsl:template match="SampleInformationTable"/>
</xsl:stylesheet>
