<?xml version="1.0" encoding="utf-8"?>
<!-- Plot report, one plot per page: the Graphic layout with the image across the page. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="Graphic.xslt"/>
  <xsl:param name="ImageWidth" select="'100%'"/>
</xsl:stylesheet>
