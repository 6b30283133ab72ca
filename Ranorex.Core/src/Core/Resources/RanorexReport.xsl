<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/report">
    <div class="report">
      <xsl:if test="@progress != ''"><p>In progress</p></xsl:if>
      <xsl:apply-templates select="activity" />
    </div>
  </xsl:template>
  <xsl:template match="activity">
    <div class="activity {@result}">
      <div class="title">
        <xsl:value-of select="@type" />
        <xsl:text> </xsl:text>
        <xsl:value-of select="@testsuitename | @testcasename | @modulename | @integrationtype" />
        <xsl:text> (</xsl:text><xsl:value-of select="@result" /><xsl:text>, </xsl:text><xsl:value-of select="@duration" /><xsl:text>)</xsl:text>
      </div>
      <xsl:if test="errormessage"><div><xsl:value-of select="errormessage" /></div></xsl:if>
      <xsl:if test="item">
        <table class="items">
          <xsl:for-each select="item">
            <tr class="{@level}">
              <td><xsl:value-of select="@time" /></td>
              <td><xsl:value-of select="@level" /></td>
              <td><xsl:value-of select="@category" /></td>
              <td><xsl:value-of select="message" disable-output-escaping="yes" />
                <xsl:if test="@errimg"><br /><a href="{@errimg}"><img src="{@errthumb}" /></a></xsl:if>
              </td>
            </tr>
          </xsl:for-each>
        </table>
      </xsl:if>
      <xsl:apply-templates select="activity" />
    </div>
  </xsl:template>
</xsl:stylesheet>
